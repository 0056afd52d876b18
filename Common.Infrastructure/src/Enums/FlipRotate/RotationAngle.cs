/*
 * Quarter-turn steps; the value times 90 gives the angle, so Rotate270 is 3 and 3 times 90 is 270
 * degrees.
 */
namespace Common.Infrastructure.Enums.FlipRotate
{
    public enum RotationAngle
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        Angle90 = Rotate90,
        Angle180 = Rotate180,
        Angle270 = Rotate270
    }
}
