namespace Common.Core.Operations.CloneAndStamp
{
    public class SetClonePointOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
