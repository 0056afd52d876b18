namespace Common.Core.Models.Image
{
    public class ImageState
    {
    }
}
