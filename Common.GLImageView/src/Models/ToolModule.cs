/*
 * A tool of the image view as a module of the editor. It registers the settings the image view
 * takes while the editor is in the tool's module, follows the open document, and takes the tool in
 * when the editor navigates to that module and out when it navigates elsewhere; a document opened
 * while the tool is open takes the tool's place at once. Done leaves the tool for the editor. The
 * subscriptions are weak, so whoever makes a tool keeps it alive.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Common.GLImageView.Models
{
	public abstract class ToolModule
	{
		#region Fields

		protected readonly IEventAggregator _eventAggregator;

		private readonly NavigationToViewEnum _module;

		#endregion

		#region Constructors

		protected ToolModule(NavigationToViewEnum module)
		{
			_module = module;
			_eventAggregator = EventContainer.EventInstance.EventAggregator;

			_eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
			_eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
		}

		#endregion

		#region Properties

		public IControlSettings ControlSettings { get; private set; }

		/// <summary>
		/// True between OnEnter and OnLeave, so each arrival is paired with one departure.
		/// </summary>
		protected bool IsActive { get; private set; }

		protected IImageDocument Document { get; private set; }

		/// <summary>
		/// Null until the start registers the command mediator container.
		/// </summary>
		protected static ModesCommandManager ModesCommands =>
			CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>()?.ModesCommands;

		#endregion

		#region Protected methods

		protected void RegisterControlSettings(IControlSettings controlSettings)
		{
			ControlSettings = controlSettings;
			ControlSettingsCollection.Instance.Register(_module, controlSettings);
		}

		/// <summary>
		/// Leaving the module takes the tool out, which finishes what it drew.
		/// </summary>
		protected void Done()
		{
			if (IsActive)
			{
				NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
			}
		}

		protected bool CanDone()
		{
			return IsActive;
		}

		/// <summary>
		/// Document is the open document, or null when none is open.
		/// </summary>
		protected abstract void OnEnter();

		protected abstract void OnLeave();

		#endregion

		#region Private methods

		private void OnNewDocumentCreated(IImageDocument document)
		{
			if (IsActive)
			{
				Leave();
				Document = document;
				Enter();
				return;
			}

			Document = document;
		}

		private void OnNavigationToModule(NavigationToViewEnum module)
		{
			if (module == _module)
			{
				Enter();
			}
			else
			{
				Leave();
			}
		}

		private void Enter()
		{
			if (IsActive)
			{
				return;
			}

			IsActive = true;
			OnEnter();
		}

		private void Leave()
		{
			if (!IsActive)
			{
				return;
			}

			IsActive = false;
			OnLeave();
		}

		#endregion
	}
}
