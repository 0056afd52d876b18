/*
 * Edition of an editor: Normal by default at 0, or Express.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationVersionEnum
    {
        Normal = 0,
        Express = 1
    }
}
