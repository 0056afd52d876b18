/*
 * What a drop in a reorderable list hands to the list's move command: the data of the dragged item
 * and the data of the item it was dropped on, which is null when the drop was not on an item.
 */
namespace Aurora.Layers.DataModels
{
    public class ItemsReorderCommandParameters
    {
        public object Item { get; private set; }

        public object MovedOver { get; private set; }

        public ItemsReorderCommandParameters(object item, object movedOver)
        {
            Item = item;
            MovedOver = movedOver;
        }
    }
}
