/*
 * Stand-in for the image engine's pixel colour (MiplWrapper): one pixel's 8-bit channels.
 */
using System.Windows.Media;

namespace MiplWrapper
{
    public class ColorData
    {
        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public Color Color() => System.Windows.Media.Color.FromRgb(R, G, B);

        public PixelRGBFloat Pixel() => new PixelRGBFloat { R = R / 255f, G = G / 255f, B = B / 255f };
    }
}
