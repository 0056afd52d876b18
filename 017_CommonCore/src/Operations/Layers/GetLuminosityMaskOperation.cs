namespace Common.Core.Operations.Layers
{
    public class GetLuminosityMaskOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
