namespace Common.Core.DataModels
{
    public class CategoryInfo
    {
    }
}
