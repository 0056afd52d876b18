/*
 * Bit flags for the StateFlags field of a DisplayDevice, so several states can be combined and
 * then tested with bitwise AND.
 */
using System;

namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	[Flags]
	public enum DisplayDeviceStateFlags : uint
	{
		/// <summary>
		/// The device is part of the desktop.
		/// </summary>
		AttachedToDesktop = 0x1,
		/// <summary>
		/// MultiDriver has no summary, and its 0x2 bit is also named Attached below.
		/// </summary>
		MultiDriver = 0x2,

		/// <summary>
		/// The primary desktop is on the device.
		/// </summary>
		PrimaryDevice = 0x4,

		/// <summary>
		/// Represents a pseudo device used to mirror application drawing for remoting or other purposes.
		/// </summary>
		MirroringDriver = 0x8,

		/// <summary>
		/// The device is VGA compatible.
		/// </summary>
		VGACompatible = 0x10,

		/// <summary>
		/// The device is removable; it cannot be the primary display.
		/// </summary>
		Removable = 0x20,

		/// <summary>
		/// The device has more display modes than its output devices support.
		/// </summary>
		ModesPruned = 0x8000000,
		Remote = 0x4000000,

		/// <summary>
		/// The device is disconnected.
		/// </summary>
		Disconnect = 0x2000000,

		// ReSharper disable InconsistentNaming
		Active = 0x00000001,  /* The device is part of the desktop */
		/// <summary>
		/// Attached repeats the 0x2 of MultiDriver and Active repeats the 0x1 of AttachedToDesktop,
		/// so ToString and Enum.GetName may report either name of a pair.
		/// </summary>
		Attached = 0x00000002
		// ReSharper restore InconsistentNaming
	}
}
