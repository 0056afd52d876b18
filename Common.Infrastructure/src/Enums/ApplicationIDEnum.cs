/*
 * Editor identifiers, with None as the zero default for an unset value.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationIDEnum
    {
        None = 0,
        Aurora2018 = 1,
        Luminar2018 = 2,
        PHOTOSHEP = 3
    }
}
