/*
 * Finds elements in the visual tree: the nearest ancestor of a type, and the first descendant of a
 * type or with a name, searched depth first.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Common.MVVM.Helper
{
    public static class UIHelper
    {
        /// <summary>
        /// The nearest ancestor of type T, or null when there is none. An element outside the
        /// visual tree (a content element) is followed through its logical parent.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null)
            {
                if (parent is T found)
                {
                    return found;
                }

                parent = GetParent(parent);
            }

            return null;
        }

        /// <summary>
        /// The first descendant whose Name is childName, or null.
        /// </summary>
        public static FrameworkElement FindChild(DependencyObject parent, string childName)
        {
            return FindDescendant<FrameworkElement>(parent, element => element.Name == childName);
        }

        /// <summary>
        /// The first descendant of type T, or null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindDescendant<T>(parent, element => true);
        }

        private static T FindDescendant<T>(DependencyObject parent, System.Func<T, bool> isMatch) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T typed && isMatch(typed))
                {
                    return typed;
                }

                T found = FindDescendant(child, isMatch);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is Visual3D)
            {
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }

            return element == null ? null : LogicalTreeHelper.GetParent(element);
        }
    }
}
