/*
 * Contract for a collection of preset groups: groups are added from a name, three flags and two
 * paths, removed by GroupPreset, and looked up by int value or by name.
 */
using System.Collections.Generic;
using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
	public interface IGroupPresetNamesCollection
	{
		void Remove(GroupPreset group);
		int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup);
		IEnumerable<GroupPreset> GetAllGroupPresets();
		GroupPreset GetGroupPreset(int value);
		Dictionary<int, string> GetMainDirectoryNames();
		GroupPreset GetGroup(string groupName);
		string GetGroupDsplayName(string name);
	}
}
