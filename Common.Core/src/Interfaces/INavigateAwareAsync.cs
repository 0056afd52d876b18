/*
 * Same hooks as INavigateAware, except that leaving returns a Task so callers can await it;
 * arrival stays synchronous.
 */
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Интерфейс для навигации по окнам
	/// </summary>
	public interface INavigateAwareAsync
	{
		void OnNavigateTo(IImageDocument document);

		Task OnNavigateFromAsync();
	}
}
