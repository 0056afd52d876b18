/*
 * Device class codes for monitors, printers and scanners, stored as uint.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
	internal enum DeviceClassFlags : uint
	{
		CLASS_MONITOR = 0x6d6e7472,
		CLASS_PRINTER = 0x70727472,
		CLASS_SCANNER = 0x73636e72
	}
}
