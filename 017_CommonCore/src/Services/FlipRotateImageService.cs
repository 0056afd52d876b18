namespace Common.Core.Services
{
    public class FlipRotateImageService
    {
    }
}
