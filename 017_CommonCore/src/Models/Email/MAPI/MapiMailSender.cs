namespace Common.Core.Models.Email.MAPI
{
    public class MapiMailSender
    {
    }
}
