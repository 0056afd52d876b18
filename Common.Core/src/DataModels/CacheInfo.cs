/*
 * One entry of the document cache: the key a resource is known by (the original file path or the
 * cached path) and the name of its file in the resources folder. Both are fixed when the entry is
 * made.
 */
namespace Common.Core.DataModels
{
    public class CacheInfo
    {
        public string Key { get; }
        public string ResourceName { get; }

        public CacheInfo(string key, string resourceName)
        {
            Key = key;
            ResourceName = resourceName;
        }
    }
}
