namespace Common.Core.Operations.Layers
{
    public class SetFiltersAmountOperation : Common.Core.Operations.ProcessingOperation
    {
    }
}
