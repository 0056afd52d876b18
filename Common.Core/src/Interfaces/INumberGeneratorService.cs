/*
 * Hands out layer name numbers, uint IDs and GUID strings for a document. A name number can be
 * released, and ClearCache resets cached state.
 */
namespace Common.Core.Interfaces
{
	public interface INumberGeneratorService
	{
		/// <summary>
		/// Генерирует новый номер для оченредного слоя
		/// </summary>
		int GetNextLayerNameNumber();

		/// <summary>
		/// Если слоя с номером number нет, то номер будет считается не используемым
		/// </summary>
		void RemoveLayerNameNumberFromUse(int number);

		/// <summary>
		/// Получить новый ID
		/// </summary>
		uint GetNextID();

		string GetNextGUID();

		void ClearCache();
	}
}
