namespace Common.Core.Services
{
    public class MasksService
    {
    }
}
