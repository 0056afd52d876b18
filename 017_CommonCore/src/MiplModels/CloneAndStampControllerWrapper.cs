namespace Common.Core.MiplModels
{
    public class CloneAndStampControllerWrapper
    {
    }
}
