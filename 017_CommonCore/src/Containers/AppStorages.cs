namespace Common.Core.Containers
{
    public static class AppStorages
    {
    }
}
