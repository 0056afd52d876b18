/*
 * Contract for sharing a set of file paths by e-mail in one call.
 */
namespace Common.Core.Interfaces
{
	public interface IMailSender
	{
	  void  ShareFilesEmail(string[] pathes);
	}
}
