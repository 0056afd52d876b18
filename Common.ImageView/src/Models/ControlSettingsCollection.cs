/*
 * Process-wide table of the settings each module gives the image view. A tool registers its
 * settings under its module once; the image view looks up the module it is navigated to and falls
 * back to its own settings when the module registered none.
 */
using System.Collections.Generic;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.ImageView.Models
{
	public class ControlSettingsCollection
	{
		private static readonly object syncRoot = new object();
		private static ControlSettingsCollection _instance;

		private readonly Dictionary<NavigationToViewEnum, IControlSettings> _settings = new Dictionary<NavigationToViewEnum, IControlSettings>();

		private ControlSettingsCollection()
		{
		}

		public static ControlSettingsCollection Instance
		{
			get
			{
				lock (syncRoot)
				{
					return _instance ?? (_instance = new ControlSettingsCollection());
				}
			}
		}

		/// <summary>
		/// A later registration for the same module replaces the earlier one.
		/// </summary>
		public void Register(NavigationToViewEnum module, IControlSettings settings)
		{
			lock (_settings)
			{
				_settings[module] = settings;
			}
		}

		/// <summary>
		/// Null when the module registered no settings.
		/// </summary>
		public IControlSettings Get(NavigationToViewEnum module)
		{
			lock (_settings)
			{
				return _settings.TryGetValue(module, out IControlSettings settings) ? settings : null;
			}
		}
	}
}
