/*
 * Message codes for the Windows shell app bar call, each sent with an APPBARDATA block that
 * describes the bar.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	public enum ABMsg : int
	{
		/// <summary>
		/// ABM_NEW registers the bar before any other message is sent, and ABM_REMOVE unregisters
		/// it.
		/// </summary>
		ABM_NEW               = 0x00000000,
		ABM_REMOVE            = 0x00000001,
		ABM_QUERYPOS          = 0x00000002,
		ABM_SETPOS            = 0x00000003,
		ABM_GETSTATE          = 0x00000004,
		ABM_GETTASKBARPOS     = 0x00000005,
		ABM_ACTIVATE          = 0x00000006, // lParam == TRUE/FALSE means activate/deactivate
		ABM_GETAUTOHIDEBAR    = 0x00000007,
		ABM_SETAUTOHIDEBAR    = 0x00000008, // this can fail at any time.  MUST check the result
		ABM_WINDOWPOSCHANGED  = 0x00000009,
		ABM_SETSTATE          = 0x0000000a  // windows 2000/XP
	}
}
