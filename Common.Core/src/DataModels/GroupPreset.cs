/*
 * One preset group as the group catalogue keeps it: its id, display name, whether it ships with
 * the program, is hidden from the group list or may be deleted, its picture and, for a group
 * loaded from a folder, that folder. A standard group's picture is a resource name; any other
 * group's picture is a file path.
 */
namespace Common.Core.DataModels
{
    public class GroupPreset
    {
        public int Id { get; private set; }

        public string Name { get; private set; }

        public bool IsStandartPreset { get; private set; }

        public bool IsHidden { get; private set; }

        public bool IsCanDelete { get; private set; }

        public string PathToImage { get; private set; }

        public string PathToPresetsGroup { get; private set; }

        public GroupPreset(int id, string name, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup)
        {
            Id = id;
            Name = name;
            IsStandartPreset = isStandartPreset;
            IsHidden = isHidden;
            IsCanDelete = isCanDelete;
            PathToImage = pathToImage;
            PathToPresetsGroup = pathToPresetsGroup;
        }
    }
}
