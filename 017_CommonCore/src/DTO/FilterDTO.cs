namespace Common.Core.DTO
{
    public class FilterDTO
    {
    }
}
