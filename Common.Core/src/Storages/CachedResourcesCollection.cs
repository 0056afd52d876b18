/*
 * Maps keys to the names of resource files kept in one folder, and turns either a key or a name
 * into a full path there. The mapping lives only in memory, starts empty and only grows through
 * AddResource. When nothing is registered, lookups by name or key fall back to checking the folder
 * on disk. Every failure returns an empty string rather than null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using JetBrains.Annotations;

namespace Common.Core.Storages
{
    /// <summary>
    /// Base class for resources used in application. It creates access for such resources
    /// </summary>
    public class CachedResourcesCollection
    {
        public CachedResourcesCollection(string pathToResources)
        {
            PathToResources = pathToResources;
            _cachedResourcesNames = new List<CacheInfo>();
        }
        public string PathToResources { get; }
        private readonly List<CacheInfo> _cachedResourcesNames;

        public IReadOnlyCollection<CacheInfo> GetList()
        {
            // A read-only wrapper over the live list, so later additions show through it.
            return _cachedResourcesNames.AsReadOnly();
        }

        [NotNull]
        public string GetResourceNameByKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            // The first match wins; an empty key or no match gives an empty string.
            var resource = _cachedResourcesNames?.FirstOrDefault(x => x.Key == key);

            if (resource == null)
                return string.Empty;

            return resource.ResourceName;
        }

        [NotNull]
        public string GetKeyByResourceName(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return string.Empty;

            var resource = _cachedResourcesNames?.FirstOrDefault(x => x.ResourceName == resourceName);

            if (resource == null)
                return string.Empty;

            return resource.Key;
        }

        public bool AddResource(string key, string resourceName)
        {
            // An empty key, or a key registered with an empty name, passes this check. Such
            // entries can therefore be added more than once.
            if (!string.IsNullOrEmpty(GetResourceNameByKey(key)))
                return false;

            _cachedResourcesNames.Add(new CacheInfo(key, resourceName));
            return true;
        }

        [NotNull]
        public string GetFullPathToResource(string resourceName)
        {
            string ret = string.Empty;

            var resource = _cachedResourcesNames?.FirstOrDefault(x => x.ResourceName == resourceName);

            // A name that was never registered is still resolved if a file of that name exists in
            // the folder.
            if (resource == null)
                ret = TryGetFullPathForAbsentInCollectionFile(resourceName);
            else
                ret = GetFullPath(resource.ResourceName);

            return ret;
        }

        [NotNull]
        public string GetFullPathToResourceByKey(string key)
        {
            string ret = string.Empty;

            if (string.IsNullOrEmpty(key))
                return string.Empty;

            var resource = _cachedResourcesNames?.FirstOrDefault(x => x.Key == key);

            // A key that is not registered is itself treated as a file name and looked for in the
            // folder.
            if (resource == null)
                ret = TryGetFullPathForAbsentInCollectionFile(key);
            else
                ret = GetFullPathToResource(resource.ResourceName);

            return ret;
        }
        [NotNull]
        public string GetFullPath(string resourceName)
        {
            // Only the file-name part is kept: for example, "sub\a.png" becomes
            // PathToResources\a.png. Names carrying other folders therefore resolve here.
            return Path.Combine(PathToResources, Path.GetFileName(resourceName)); 
        }

        [NotNull]
        public string CreateNewCachePath(string fileExtension)
        {
            // The extension must include its dot, for example ".png". The path is neither created
            // on disk nor registered.
            return Path.Combine(PathToResources, Guid.NewGuid().ToString() + fileExtension);
        }

        [NotNull]
        private string TryGetFullPathForAbsentInCollectionFile(string file)
        {
            string ret = string.Empty;
            var fileName = Path.GetFileName(file);

            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            ret = GetFullPath(fileName);
            // Unregistered names are returned only if the file already exists. An empty name part,
            // such as a path ending in a separator, also gives an empty string.
            if (!File.Exists(ret))
                return string.Empty;
                
            return ret;
        }
    }
}
