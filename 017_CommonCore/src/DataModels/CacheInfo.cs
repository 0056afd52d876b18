namespace Common.Core.DataModels
{
    public class CacheInfo
    {
    }
}
