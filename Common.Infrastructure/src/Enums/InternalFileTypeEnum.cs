/*
 * Internal document file kinds; MAUPACK at 0 is the only member.
 */
namespace Common.Infrastructure.Enums
{
	public enum InternalFileTypeEnum
    {
		MAUPACK = 0,
	}
}
