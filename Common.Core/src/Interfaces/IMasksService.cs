/*
 * Mask commands addressed by the ID of a layer, adjustment or filter, plus a CanCopy flag and a
 * show/hide switch.
 */
namespace Common.Core.Interfaces
{
	/// <summary>
	/// Сервис работы с масками
	/// </summary>
	public interface IMasksService
	{	
		/// <summary>
		/// CanCopy is read-only. ShowMask, unlike the other members, takes no layout ID.
		/// </summary>
		bool CanCopy { get; }

		/// <summary>
		/// Очистить маску
		/// </summary>
		/// <param name="idLayout">ID слоя/корректировки/фильтра</param>
		void ClearMask(uint idLayout);

		/// <summary>
		/// Инвертировать маску
		/// </summary>
		/// <param name="idLayout">ID слоя/корректировки/фильтра</param>
		void InvertMask(uint idLayout);

		/// <summary>
		/// Залить маску
		/// </summary>
		/// <param name="idLayout">ID слоя/корректировки/фильтра</param>
		void FillMask(uint idLayout);

		/// <summary>
		/// Скопировать маску
		/// </summary>
		/// <param name="idLayout">ID слоя/корректировки/фильтра</param>
		void CopyMask(uint idLayout);

		/// <summary>
		/// Вставить маску
		/// </summary>
		/// <param name="idLayout">ID слоя/корректировки/фильтра</param>
		void PasteMask(uint idLayout);

		/// <summary>
		/// Показать/скрыть маску
		/// </summary>
		/// <param name="isShow">Показать/скрыть маску</param>
		void ShowMask(bool isShow);
	}
}
