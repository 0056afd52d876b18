namespace Common.Core.Interfaces
{
    public interface ICacheManager
    {
    }
}
