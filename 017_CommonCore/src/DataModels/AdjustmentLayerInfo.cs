namespace Common.Core.DataModels
{
    public class AdjustmentLayerInfo
    {
    }
}
