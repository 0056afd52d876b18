/*
 * Generic load/save contract over a document type T constrained to IImageDocument. Save,
 * create-image and load-image each come in sync and async forms. Document operations take and
 * return T, while LoadImage takes an IImageStorage and returns a MiplImage rather than a document.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MiplWrapper;

namespace Common.Core.Interfaces
{
	public interface ILoadManager<T> where T : IImageDocument
	{
		/// <summary>
		/// Сохранение документа
		/// </summary>
		bool SaveDocument(T document, string fileName);

		/// <summary>
		/// Сохранение документа
		/// </summary>
		Task<bool> SaveDocumentAsync(T document, string fileName);

		/// <summary>
		/// Загрузка документа
		/// </summary>
		Task<T> LoadDocumentAsync(T document, string fileName);

		/// <summary>
		/// Открыть как новое изображение
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="fileName">Имя файла</param>
		Task<T> CreateImageAsync(T document, string fileName);

		/// <summary>
		/// Открыть как новое изображение
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="fileName">Имя файла</param>
		T CreateImage(T document, string fileName);

		/// <summary>
		/// Multi-file overload of CreateImageAsync; LoadImage and LoadImageAsync also have
		/// overloads that take a list of file names.
		/// </summary>
		Task<T> CreateImageAsync(T document, IEnumerable<string> fileNames);

		Task<MiplImage> LoadImageAsync(IImageStorage storage, string fileName);

		MiplImage LoadImage(IImageStorage storage, string fileName);

		Task<MiplImage> LoadImageAsync(IImageStorage storage, IEnumerable<string> fileName);

		MiplImage LoadImage(IImageStorage storage, IEnumerable<string> fileName);

		void LoadFiles(T document, IEnumerable<string> fileNames);

		/// <summary>
		/// GetLoadingFileDocument and GetLoadingFilePresetPack each reduce a list of file names to
		/// one string.
		/// </summary>
		string GetLoadingFileDocument(IEnumerable<string> fileNames);

		string GetLoadingFilePresetPack(IEnumerable<string> fileNames);
	}
}
