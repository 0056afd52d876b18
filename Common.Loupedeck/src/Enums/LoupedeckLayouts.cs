/*
 * Control layouts the console shows: Main for the editor, and one for each of the brush,
 * gradient, radial and crop tools.
 */
namespace Common.Loupedeck.Enums
{
    public enum LoupedeckLayouts
    {
        Main = 0,
        Brush = 1,
        Gradient = 2,
        Radial = 3,
        Crop = 4
    }
}
