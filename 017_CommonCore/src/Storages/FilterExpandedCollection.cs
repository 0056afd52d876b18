namespace Common.Core.Storages
{
    public class FilterExpandedCollection
    {
    }
}
