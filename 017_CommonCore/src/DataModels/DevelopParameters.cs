namespace Common.Core.DataModels
{
    public class DevelopParameters
    {
    }
}
