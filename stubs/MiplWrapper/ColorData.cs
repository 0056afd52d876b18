/*
 * Stand-in for the image engine's pixel colour (MiplWrapper): one pixel's 8-bit channels.
 */
namespace MiplWrapper
{
    public class ColorData
    {
        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }
    }
}
