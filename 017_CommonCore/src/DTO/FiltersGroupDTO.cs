namespace Common.Core.DTO
{
    public class FiltersGroupDTO
    {
    }
}
