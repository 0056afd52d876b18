namespace Common.Core.Controllers
{
    public class UIController
    {
    }
}
