/*
 * Kinds of pop-up menu entries: a command item, a separator line that carries nothing else, a
 * caption that runs nothing, or an item shown greyed out.
 */
namespace Common.MVVM.DataModels.Enums
{
    public enum MenuItemTypeEnum
    {
        Item = 0,
        Separator = 1,
        // The toolbar's name for a command item.
        Command = Item,
        // A caption that runs nothing.
        label = 2,
        // Other names the filters panel uses for the kinds above.
        Simple = Item,
        select = Item,
        separator = Separator,
        // The layers panel's names for an item that can be chosen and one that cannot.
        Enabled = Item,
        Disabled = 3,
    }
}
