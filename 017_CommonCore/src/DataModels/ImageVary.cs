namespace Common.Core.DataModels
{
    public class ImageVary
    {
    }
}
