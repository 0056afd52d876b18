namespace Common.Core.DTO
{
    public static class CopyOptionalData
    {
    }
}
