/*
 * Kinds of pop-up menu entries: a command item, or a separator line that carries nothing else.
 */
namespace Common.MVVM.DataModels.Enums
{
    public enum MenuItemTypeEnum
    {
        Item = 0,
        Separator = 1,
        // The toolbar's name for a command item.
        Command = Item,
    }
}
