/*
 * Navigation hooks: a view receives the target IImageDocument on arrival and gets a parameterless
 * call when leaving.
 */
namespace Common.Core.Interfaces
{
	/// <summary>
	/// Интерфейс для навигации по окнам
	/// </summary>
	public interface INavigateAware
	{
		void OnNavigateTo(IImageDocument document);

		void OnNavigateFrom();
	}
}
