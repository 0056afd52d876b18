namespace Common.Core.DataModels
{
    public class CropAdjustment
    {
    }
}
