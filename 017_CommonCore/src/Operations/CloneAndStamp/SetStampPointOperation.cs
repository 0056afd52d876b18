namespace Common.Core.Operations.CloneAndStamp
{
    public class SetStampPointOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
