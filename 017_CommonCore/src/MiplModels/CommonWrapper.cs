namespace Common.Core.MiplModels
{
    public class CommonWrapper
    {
    }
}
