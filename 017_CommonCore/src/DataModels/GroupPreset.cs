namespace Common.Core.DataModels
{
    public class GroupPreset
    {
    }
}
