/*
 * Recipient kinds To, CC and BCC, numbered 1 to 3, so no member has the default value 0.
 */
namespace Common.Core.Models.Email.MAPI;

public enum RecipientType
{
    To = 1,
    CC,
    BCC
}
