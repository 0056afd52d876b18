/*
 * Owns a per-document cache folder under the user's application-data directory, named by a new
 * GUID, with a Contents/History/resources tree, a main state file and an exclusively held lock
 * file. Init first deletes every cache folder whose lock file can be removed, which skips folders
 * still locked by a running instance, and then creates a fresh folder. Imported files, compressed
 * images and masks are copied into resources and registered in ResourcesCollection. Saving packs
 * the main file, the history steps and only the resources listed in the temporary collection into
 * a zip, and loading extracts such a zip back into the document folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Infrastructure.Common.Document;
using MiplWrapper;

namespace Common.Core.Managers
{
	/// <summary>
	/// Manage files cache for current document.
	/// </summary>
	public class CacheManager : IDisposable, ICacheManager
	{

		/// <summary>
		/// Collection of cached files in document. files are identified by cachedNames instead of pathToFiles
		/// </summary>
		protected CachedResourcesCollection ResourcesCollection { get; private set; }
		
		/// <summary>
		/// Name of Current document
		/// </summary>
		protected string DocumentName { get; set; }

		/// <summary>
		/// Document lock file path
		/// </summary>
		protected string LockFilePath { get; set; }

		/// <summary>
		/// Path to History Directory. History directory stored in the Content directory
		/// </summary>
		protected string HistoryPath { get; set; }

		/// <summary>
		///  Path to Content Directory. Content directory stored in the Document directory
		/// </summary>
		protected string ContentPath { get; set; }

		/// <summary>
		/// Path to Resource Directory. Resource directory stored in the History directory
		/// </summary>
		protected string ResourcesPath { get; set; }

		/// <summary>
		/// Path to Main file of document (document State). 
		/// </summary>
		public string MainFileDocumentPath { get; private set; }

		/// <summary>
		/// Path to current Document
		/// </summary>
		public string DocumentPath { get; protected set; }
		
		/// <summary>
		/// Resolved once per process from the ApplicationData folder and the WPF resource assembly
		/// name. All instances share the same cache root.
		/// </summary>
		static string _appdataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ResourceAssembly.GetName().Name);
		protected static string CacheDirectory = Path.Combine(_appdataDirectory, MainCacheDirectory);
		public const string MainCacheDirectory = "CacheDocuments";

		public const string ContentDirectory = "Contents";
		public const string HistoryDirectory = "History";
		public const string ResourcesDirectory = "resources";
		public const string MainFileDocumentName = "Info.plist";
		public const string HistoryStepExt = ".state";
		public const string LockExt = ".data";
		public const string MaskdataExt = ".miplcompressedmaskdata";
        public const string ImagedataExt = ".miplcompressedimagedata";


        /// <summary>
        /// List of files, using in document during save action.
        /// </summary>
        private List<string> _temporaryCollection;

		/// <summary>
		/// Held open with FileShare.None for the document's lifetime. While it is open, another
		/// instance's cleanup cannot delete the lock file and so leaves this folder alone.
		/// </summary>
		private FileStream _lockFileStream;

		/// <summary>
		/// List of cached files by key and value.  key - file path , value- cache name
		/// </summary>
		public IReadOnlyCollection<CacheInfo> CachedCollectionList => ResourcesCollection.GetList();

		#region Public

		/// <summary>
		/// For example, "step1" becomes HistoryPath\step1.state.
		/// </summary>
		public string GetNameHistoryStepFile(string nameHistoryStep)
		{
			return Path.Combine(HistoryPath, nameHistoryStep+ HistoryStepExt);
		}

		/// <summary>
		/// Only paths containing the compressed image extension are read. Any other path yields
		/// null.
		/// </summary>
		public List<byte> GetCompressData(string pathToFile)
		{
			if (!pathToFile.Contains(ImagedataExt)) return null;
			return LoadDocumentHelper.ReadFile(pathToFile);
		}

		public void AddLoadingCacheName(string sKey, string sValue)
		{
			AddCacheToResourcesCollection(sKey, sValue);
		}

		public string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview)
		{
			return AppStorages.FiltersPreviewCollection.AddImageExpanded(idFilter,cachePath, pathToFile, texturePreview);
		}

		public string GetMaskCachedFile(Guid maskState)
		{
			return ResourcesCollection.GetFullPath(maskState + MaskdataExt);
		}

		/// <summary>
		/// An empty GUID or null data yields an empty string. A mask file is named after its state
		/// GUID and written only if it does not already exist, so repeated saves of the same mask
		/// state reuse one file.
		/// </summary>
		public string AddMaskToResources(Guid maskState, List<byte> data)
		{
			if (maskState == Guid.Empty || data == null)
				return string.Empty;

			var pathMask = GetMaskCachedFile(maskState);
			if (!File.Exists(pathMask))
			{
				SaveDocumentHelper.WriteFile(pathMask, data);
			}
			return pathMask;
		}

		public string SerializeCacheName(string cacheFileName)
		{
			return ResourcesCollection.GetKeyByResourceName(Path.GetFileName(cacheFileName));
		}

		public string GetCachedPathByFileName(string pathToFile)
		{
			return ResourcesCollection.GetResourceNameByKey(pathToFile);
		}

		/// <summary>
		/// Returns null for an empty or missing path and returns the cached full path when the key
		/// is already registered. Otherwise it creates a new resource path and registers that path
		/// as the key, with its file name as the resource name.
		/// </summary>
		public string AddImageFileToCache(string pathToFile)
		{
			if (string.IsNullOrEmpty(pathToFile) || !File.Exists(pathToFile))
				return null;

            var cachedPath = ResourcesCollection.GetFullPathToResourceByKey(pathToFile);
            if (!string.IsNullOrEmpty(cachedPath))
			    return cachedPath;


            cachedPath = ResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));

			AddCacheToResourcesCollection(cachedPath, Path.GetFileName(cachedPath));

			File.Copy(pathToFile, cachedPath);
            // Resetting attributes keeps a read-only source from producing a read-only cache copy
            // that cleanup could not delete.
            File.SetAttributes(cachedPath, FileAttributes.Normal);

            return cachedPath;
		}

		public virtual string AddInitialImageFileToCache(string pathToFile)
		{
			return AddImageFileToCache(pathToFile);
        }

        /// <summary>
        /// Unlike AddImageFileToCache, this method keys the resource by the source path and returns
        /// only the cached file name. A missing source yields an empty string.
        /// </summary>
        public string AddBrachetToCache(string pathToFile)
		{
			if (!File.Exists(pathToFile)) 
				return string.Empty;

	        var resourcName = ResourcesCollection.GetResourceNameByKey(pathToFile);
	        if (!string.IsNullOrEmpty(resourcName))
		        return resourcName;

			var cachedPath = ResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));

			AddCacheToResourcesCollection(pathToFile, Path.GetFileName(cachedPath));

		    File.Copy(pathToFile, cachedPath);
		    File.SetAttributes(cachedPath, FileAttributes.Normal);

		    return Path.GetFileName(cachedPath);
		}

	    /// <summary>
	    /// Compressed image bytes go to a new file with the compressed image extension. When the
	    /// image has no compressed data, nothing is written and an empty string is returned.
	    /// </summary>
	    public string AddMiplImageToCache(MiplImage image)
	    {
		    var data = image.GetCompressedData();

		    if (data == null)
			    return string.Empty;

		    var pathToData = ResourcesCollection.CreateNewCachePath(ImagedataExt);

		    AddCacheToResourcesCollection(pathToData, Path.GetFileName(pathToData));

		    SaveDocumentHelper.WriteFile(pathToData, data);

		    return pathToData;
	    }

		/// <summary>
		/// Releases the lock and then runs the same sweep as startup, which removes this document's
		/// folder along with any other unlocked ones.
		/// </summary>
		public virtual void Dispose()
		{
			CleanCacheDirectory();
		}

		/// <summary>
		/// Builds the set of resource files included in the next save, skipping null or empty names
		/// and duplicates. For example, adding ["a", "", "a", "b"] to an empty list leaves ["a",
		/// "b"].
		/// </summary>
		public void AddToTemporaryCollection(List<string> cachedFilesNames)
		{
			if (cachedFilesNames == null)
				return;

			for (int i = 0; i < cachedFilesNames.Count; i++)
			{
				if(!string.IsNullOrEmpty(cachedFilesNames[i])&&!_temporaryCollection.Contains(cachedFilesNames[i]))
					_temporaryCollection.Add(cachedFilesNames[i]);
			}
		}

		public string GetPathFileByKey(string key)
		{
			return ResourcesCollection.GetFullPathToResourceByKey(key);
		}

		public string GetFullPathToResource(string resourceName)
		{
			return ResourcesCollection.GetFullPathToResource(resourceName);
		}

		public List<byte> GetMaskFromResources(Guid fileName)
		{
			return LoadDocumentHelper.ReadFile(GetMaskCachedFile(fileName));
		}
		#endregion

		#region Saving&Loading

		/// <summary>
		/// Extract document file into the cache directory.
		/// </summary>
		/// <param name="fileName">Path to document file.</param>
		public bool LoadDocumentFile(string fileName)
		{
			// The lock stream is closed first so that the recursive delete below can remove the
			// lock file with the rest of the old folder.
			DeleteUnLockFile();
			try
            {
			    if (Directory.Exists(DocumentPath))
			    {
			        Directory.Delete(DocumentPath, true);
			    }

				// The packed zip holds no lock file, so the CreateNew in CreateLockFile does not
				// collide after extraction. Any failure returns false and leaves the lock
				// released.
				ZipFile.ExtractToDirectory(fileName, DocumentPath);
			    CreateLockFile();
            }
            catch
            {
                return false;
            }
            return true;
		}

		/// <summary>
		/// An existing target is deleted before packing. Any exception is turned into a false
		/// result.
		/// </summary>
		public bool SaveDocumentFile(string fileName)
		{
			try
			{
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}

				PackingDocument(fileName);
			}
			catch (Exception ex)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Entries use backslash-separated names and explicit directory entries, which reproduce
		/// the Contents\History\resources layout that LoadDocumentFile extracts.
		/// </summary>
		public void PackingDocument(string archiveName)
		{
			using (FileStream fs = new FileStream(archiveName, FileMode.Create))
			using (ZipArchive arch = new ZipArchive(fs, ZipArchiveMode.Create))
			{
				string dir = @ContentDirectory + "\\";
				arch.CreateEntry(dir);
				arch.CreateEntryFromFile(MainFileDocumentPath, dir + MainFileDocumentName);

				dir += HistoryDirectory + "\\";
				arch.CreateEntry(dir);
				// GetFiles is not recursive, so only the top-level history files are packed, not
				// the resources subfolder.
				foreach (string path in Directory.GetFiles(HistoryPath))
				{
					arch.CreateEntryFromFile(path, dir + Path.GetFileName(path));
				}

				dir += ResourcesDirectory + "\\";
				arch.CreateEntry(dir);
				// Only files registered through AddToTemporaryCollection are packed. Entries whose
				// files no longer exist are skipped silently.
				foreach (string path in _temporaryCollection)
				{
					if (File.Exists(path))
						arch.CreateEntryFromFile(path, dir + Path.GetFileName(path));
				}
			}
		}

		/// <summary>
		/// Deletes only the top-level files of Contents, such as the main state file, and leaves
		/// history and resources in place. It then empties the list of files to pack so the next
		/// save rebuilds it.
		/// </summary>
		public void CleanCacheBeforeSave()
		{
			RemoveAllFilesFromDirectory(ContentPath);
			_temporaryCollection.Clear();
		}
		#endregion

		#region Init
		/// <summary>
		/// Prepare directories and lock file to use
		/// </summary>
		public void Init()
		{
			// Order matters. Stale folders are swept before the new GUID folder exists, and
			// ResourcesCollection needs ResourcesPath, which InitCacheDocumentDirectories sets.
			_temporaryCollection = new List<string>();
			CheckApplicationCache();
			InitCacheDocumentDirectories();
			ResourcesCollection = new CachedResourcesCollection(ResourcesPath);
			AppStorages.FiltersPreviewCollection.SetPathToCollection(DocumentPath);
			if (!File.Exists(LockFilePath))
			{
				CreateLockFile();
			}
		}

		protected virtual void InitCacheDocumentDirectories()
		{
			//Generate random Directory for documents
			DocumentName = Guid.NewGuid().ToString();
			DocumentPath = Path.Combine(CacheDirectory, DocumentName);
			LockFilePath = Path.Combine(DocumentPath, DocumentName + LockExt);

			ContentPath = Path.Combine(DocumentPath, ContentDirectory);
			MainFileDocumentPath = Path.Combine(ContentPath, MainFileDocumentName);

			// HistoryPath belongs to this instance, so each document keeps its own history folder.
			HistoryPath = Path.Combine(ContentPath, HistoryDirectory);
			ResourcesPath = Path.Combine(HistoryPath, ResourcesDirectory);
			// Creating the deepest folder also creates DocumentPath, Contents and History above
			// it.
			Directory.CreateDirectory(ResourcesPath);
		}
		#endregion

		#region Privates

		protected void AddCacheToResourcesCollection(string sKey, string resourceName)
		{
			ResourcesCollection.AddResource(sKey, resourceName);
		}

		/// <summary>
		/// CreateNew throws if the lock file already exists, and FileShare.None keeps the file
		/// undeletable by others while the stream is open.
		/// </summary>
		private void CreateLockFile()
		{
			_lockFileStream = new FileStream(LockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
		}

		/// <summary>
		/// Closing is skipped when no lock is held. Clearing the field makes repeated calls
		/// harmless.
		/// </summary>
		private void DeleteUnLockFile()
		{
			if(_lockFileStream==null)
				return;

			_lockFileStream.Close();
			_lockFileStream = null;
		}

		protected virtual void CheckApplicationCache()
		{
			if (!Directory.Exists(CacheDirectory))
				return;
			// Every document folder is attempted. Folders that fail to delete are skipped
			// individually inside TryRemoveDocumentDirectory.
			Directory.GetDirectories(CacheDirectory).ToList().ForEach(dir =>
			{
				TryRemoveDocumentDirectory(dir);
			});

		}

		private void TryRemoveDocumentDirectory(string documentDirectory)
		{
			// The lock file name follows the folder name plus the lock extension, the same pattern
			// InitCacheDocumentDirectories uses.
			var lockFile = Path.Combine(documentDirectory, Path.GetFileName(documentDirectory) + LockExt);
			try
			{
				// Deleting the lock first means a folder still locked by a running instance throws
				// here, and the whole folder is left untouched.
				if (File.Exists(lockFile))
				{
					File.Delete(lockFile);
				}
				foreach (string file in Directory.GetFiles(documentDirectory, "*", SearchOption.AllDirectories))
				{
					// Read-only files would make File.Delete fail, so attributes are reset before
					// each deletion.
					File.SetAttributes(file, FileAttributes.Normal);
					File.Delete(file);
				}
				Directory.Delete(documentDirectory, true);
			}
			catch (Exception e)
			{
				// ignored
			}
		}

		/// <summary>
		/// Deletes only the direct files of the folder and does nothing if the folder is missing.
		/// </summary>
		private void RemoveAllFilesFromDirectory(string dir)
		{
			if (!Directory.Exists(dir))
				return;

			Directory.GetFiles(dir).ToList().ForEach(x=> File.Delete(x));
		}

		private void CleanCacheDirectory()
		{
			DeleteUnLockFile();
			CheckApplicationCache();
		}

		#endregion
	}
}
