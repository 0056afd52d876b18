/*
 * Metadata record written into and read back from a saved document bundle: the bundle identity,
 * name, package type and versions, the main bundle identifier and the document format version.
 */
namespace Common.Core.Interfaces
{
	public interface IDocumentInfo
	{
		string CFBundleIdentifier { get; set; }

		string CFBundleInfoDictionaryVersion { get; set; }

		string CFBundleName { get; set; }

		string CFBundlePackageType { get; set; }

		string CFBundleShortVersionString { get; set; }

		string CFBundleVersion { get; set; }

		string MPMainBundleIdentifier { get; set; }

		string DocumentVersion { get; set; }
	}
}
