/*
 * Saves and loads a whole document in two stages: a serializer writes or reads the document state
 * in the per-document cache folder, and the document's cache manager packs that folder into the
 * target file or extracts the file into it. The document name and save checkpoint change only when
 * both stages succeed.
 */
using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

using Common.Core.Models.Document;

namespace Common.Core.Managers
{
	public class DocumentManager
	{
		IImageDocument _document;
		public DocumentErrorsEnum LastError { get; private set; }
		public string ErrorInfo { get; private set; }

		public DocumentManager(IImageDocument document)
		{
			_document = document;
		}

		public bool SaveDocument(string pathToDocument)
		{
			// The state must be written into the cache folder before packing, because
			// SaveDocumentFile zips only what is already on disk.
			var serializeDocument = new SerializeDocument(_document);
			if (!serializeDocument.SaveDocument(true))
				return false;

			if (!_document.CacheManager.SaveDocumentFile(pathToDocument))
				return false;
		    
			_document.Name = Path.GetFileName(pathToDocument);
			
			_document.SetSaveCheckPoint();
			return true;
		}

		public bool LoadDocument(string path)
		{
			ErrorInfo = string.Empty;
			// Preset so that a failure to extract the file is reported as UnexpectedError.
			// Deserializer failures replace it with the deserializer's own error.
			LastError = DocumentErrorsEnum.UnexpectedError;
			if (!_document.CacheManager.LoadDocumentFile(path))
			{
				return false;
			}

			var deserialize = new DeserializeDocument();
			if (!deserialize.LoadDocument(_document))
			{
				LastError = deserialize.LastError;
				ErrorInfo = deserialize.ErrorInfo;
				return false;
			}

			_document.SetSaveCheckPoint();
			_document.Name = Path.GetFileName(path);
			LastError = DocumentErrorsEnum.NoError;
			return true;
		}
	}
}
