namespace Common.Core.Storages
{
    public static class FilterNamesCollection
    {
    }
}
