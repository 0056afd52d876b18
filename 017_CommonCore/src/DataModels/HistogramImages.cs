namespace Common.Core.DataModels
{
    public class HistogramImages
    {
    }
}
