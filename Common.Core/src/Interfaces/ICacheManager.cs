/*
 * Contract of the per-document file cache: where the main state file and the history step files
 * lie, how imported files, compressed images, masks and filter previews enter the resources
 * folder, how keys and resource names turn into full paths, and how the document is packed into
 * a file and extracted from one. Disposing releases the document's cache folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using MiplWrapper;

namespace Common.Core.Interfaces
{
	public interface ICacheManager : IDisposable
	{
		/// <summary>
		/// Path to the main file of the document (its state).
		/// </summary>
		string MainFileDocumentPath { get; }

		/// <summary>
		/// Cached files by key and resource name.
		/// </summary>
		IReadOnlyCollection<CacheInfo> CachedCollectionList { get; }

		string GetNameHistoryStepFile(string nameHistoryStep);

		List<byte> GetCompressData(string pathToFile);

		void AddLoadingCacheName(string sKey, string sValue);

		string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview);

		string GetMaskCachedFile(Guid maskState);

		string AddMaskToResources(Guid maskState, List<byte> data);

		string SerializeCacheName(string cacheFileName);

		string AddImageFileToCache(string pathToFile);

		string AddBrachetToCache(string pathToFile);

		string AddMiplImageToCache(MiplImage image);

		void AddToTemporaryCollection(List<string> cachedFilesNames);

		string GetPathFileByKey(string key);

		string GetFullPathToResource(string resourceName);

		List<byte> GetMaskFromResources(Guid fileName);

		bool LoadDocumentFile(string fileName);

		bool SaveDocumentFile(string fileName);

		void CleanCacheBeforeSave();
	}
}
