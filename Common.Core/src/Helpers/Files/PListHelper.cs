/*
 * Loads a property-list file and returns its root dictionary, or null when the file is missing,
 * cannot be read or parsed, or has a root that is not a dictionary.
 */
using System.IO;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Helpers.Files
{
	public static class PListHelper
	{
		/// <summary>
		/// Gets the root node of PList file.
		/// </summary>
		/// <param name="pathToFile">The path to file.</param>
		/// <returns></returns>
		public static DictionaryNode GetRootNodeFromFile(string pathToFile)
		{
			DictionaryNode node = null;
			FileStream fs = null;
			if (!File.Exists(pathToFile))
			{
				return null;
			}

			try
			{
				fs = File.Open(pathToFile, FileMode.Open, FileAccess.Read);

				node = PList.Load(fs) as DictionaryNode;
			}
			catch
			{
				//ignore
			}
			finally
			{
				// The stream is closed on both success and failure.
				fs?.Close();
			}

			return node;
		}
	}
}
