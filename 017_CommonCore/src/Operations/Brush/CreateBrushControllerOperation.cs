namespace Common.Core.Operations.Brush
{
    public class CreateBrushControllerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
