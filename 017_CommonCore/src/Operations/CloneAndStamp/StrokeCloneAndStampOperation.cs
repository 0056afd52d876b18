namespace Common.Core.Operations.CloneAndStamp
{
    public class StrokeCloneAndStampOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
