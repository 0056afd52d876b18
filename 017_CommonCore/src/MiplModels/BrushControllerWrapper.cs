namespace Common.Core.MiplModels
{
    public class BrushControllerWrapper
    {
    }
}
