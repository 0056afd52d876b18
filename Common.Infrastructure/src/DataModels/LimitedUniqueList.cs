/*
 * Keeps a List<T> free of duplicates and optionally bounded in size. Add and Insert first remove
 * an equal element that is already present, so re-adding an item moves it. When the count has
 * reached the limit they then drop the last element, and only after that do they add the new one.
 * AddRange and InsertRange route every element through these two methods. The members are hidden
 * with 'new', so calls made through a List<T> or IList<T> reference reach the base methods and
 * skip both rules.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// A generic <see cref="T:System.Collections.Generic.List`1" />, however it won't add duplicates and enforces a configurable
    /// maximum capacity.
    /// 
    /// The main purpose is to store history of past user actions, therefore this list should be kind of circular list.
    /// Because the list maintains the order in which it was filled, the last items will be inserted at the beginning of the list.
    /// When the list is full and somebody tries to insert one more item, the last one will be removed.
    /// </summary>
    public class LimitedUniqueList<T> : List<T>
    {
        /// <summary>
        /// Null means no limit, because comparing Count with a null int? is always false, so
        /// nothing is ever dropped for size. Any value passed to the constructor is stored as
        /// given.
        /// </summary>
        private int? maxCapacity
        {
            get; set;
        }

        /// <summary>
        /// Default constructor for an unordered list.
        /// It has no limits and therefore it is practically equivalent to <see cref="T:System.Collections.Generic.List`1"/>, 
        /// but with the advantage that it does not contain duplicates.
        /// </summary>
        public LimitedUniqueList()
        {
            maxCapacity = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="capacity">Set maximum capacity limit. The minimum value is 2.</param>
        public LimitedUniqueList(int capacity)
        {
            maxCapacity = capacity;
        }

        /// <summary>
        /// Add element into the list. If capacity has been reached, remove last element.
        /// </summary>
        /// <remarks>This method is not thread safe.</remarks>
        public new void Add(T newElement)
        {
            // Contains and Remove use the default equality comparer; removing first means the
            // capacity check below sees the list without the old copy.
            if (this.Contains(newElement))
            {
                Remove(newElement);
            }

            if (Count == maxCapacity)
            {
                // Example with a limit of 3: adding d to [a, b, c] removes c and gives [a, b, d];
                // adding b to [a, b, c] first removes b, leaves two items, and gives [a, c, b].
                RemoveAt(Count - 1);
            }

            base.Add(newElement);
        }

        /// <summary>
        /// Add range of elements as single elements using <see cref="Add"/>, That returns them in the
        /// same order as they are in collection.
        /// </summary>
        public new void AddRange(IEnumerable<T> elementList)
        {
            foreach (var element in elementList)
            {
                Add(element);
            }
        }

        /// <summary>
        /// Insert an element at a specific position in the List
        /// </summary>
        /// <remarks>This method is not thread safe.</remarks>
        public new void Insert(int index, T newElement)
        {
            int countBefore = Count;

            if (this.Contains(newElement))
            {
                Remove(newElement);
            }

            if (Count == maxCapacity)
            {
                RemoveAt(Count - 1);
            }

            // index applies to the list after any removal above; an index that was valid before the
            // removal but now lies past the reduced Count places the new element at the end. Removing
            // an equal element that sat before index also shifts where the new one lands relative to
            // its neighbours.
            if (index > Count && index <= countBefore)
            {
                index = Count;
            }

            base.Insert(index, newElement);
        }

        /// <summary>
        /// BulkInsert an element at a specific position in the List
        /// </summary>
        public new void InsertRange(int index, IEnumerable<T> elementList)
        {
            //insert items reversed because of insert index - it should be kept
            var reversed = elementList.Reverse();
            // Inserting the items in reverse at a fixed index keeps the input order: [x, y] at 0
            // into [a] first inserts y to give [y, a], then x to give [x, y, a].
            foreach (var element in reversed)
            {
                Insert(index, element);
            }
        }
    }
}
