/*
 * What a drag in a reorderable list hands to the list's move command: the item being moved and
 * the item it was dropped over, which is null when it was dropped past the last item.
 */
namespace Common.Filters.DataModels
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
