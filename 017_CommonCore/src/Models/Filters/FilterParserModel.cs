namespace Common.Core.Models.Filters
{
    public class FilterParserModel
    {
    }
}
