/*
 * Read-only description of one history step: a Guid string, a step name, info text and a Hash
 * string.
 */
using MiplWrapper;

namespace Common.Core.Interfaces
{
	public interface IHistoryStepInfo
	{
		string Guid { get; }

		string StepName { get; }

		string StepInfo { get; }

		string Hash { get; }
	}
}
