/*
 * Priorities are 100 apart, and an ascending sort puts HighPriority first.
 */
namespace Common.Infrastructure.Enums
{
	public enum PriorityEnum
	{
		HighPriority    = 100,
		CommonPriority  = 200,
		LowPriority     = 300
	}
}
