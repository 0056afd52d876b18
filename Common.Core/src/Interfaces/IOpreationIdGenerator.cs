/*
 * GetId takes no input and returns a ulong, wide enough for long-running ID sequences.
 */
namespace Common.Core.Interfaces
{
	/// <summary>
	/// Класс используется для генерирования 
	/// уникальных идентификаторов (и для операций, и для результатов обработки)
	/// </summary>
	public interface IOpreationIdGenerator
	{ 
		ulong GetId();
	}
}
