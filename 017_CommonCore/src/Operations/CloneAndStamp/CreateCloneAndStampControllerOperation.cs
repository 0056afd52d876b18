namespace Common.Core.Operations.CloneAndStamp
{
    public class CreateCloneAndStampControllerOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
