namespace Common.Core.Operations.Layers
{
    public class SetImageOrientationOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
