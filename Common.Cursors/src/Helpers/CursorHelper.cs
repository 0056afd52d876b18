/*
 * The program's pointer shapes for the image view: an open hand over an image that can be
 * dragged, a closed hand while it is dragged, and a cross for the colour picker. They are the
 * system's cursors, made once.
 */
using System.Windows.Input;

namespace Common.Cursors.Helpers
{
	public class CursorHelper
	{
		private static readonly object syncRoot = new object();
		private static CursorHelper _instance;

		private CursorHelper()
		{
			HandOpen = System.Windows.Input.Cursors.Hand;
			HandClosed = System.Windows.Input.Cursors.SizeAll;
			Picker = System.Windows.Input.Cursors.Cross;
		}

		public static CursorHelper Instance
		{
			get
			{
				lock (syncRoot)
				{
					return _instance ?? (_instance = new CursorHelper());
				}
			}
		}

		public Cursor HandOpen { get; }

		public Cursor HandClosed { get; }

		public Cursor Picker { get; }
	}
}
