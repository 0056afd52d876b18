/*
 * Edition of an editor: Normal by default at 0, or Express. Aurora and AuroraExpress are the
 * names the full and express editions go by in the views.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationVersionEnum
    {
        Normal = 0,
        Express = 1,
        Aurora = Normal,
        AuroraExpress = Express
    }
}
