/*
 * Searches an element's visual tree: FindChild returns the first descendant with the given name,
 * looking at each child and then its subtree before the next child.
 */
using System.Windows;
using System.Windows.Media;

namespace Common.MVVM.Helper
{
    public static class UIHelper
    {
        /// <summary>
        /// Returns null when no descendant has that name; the element itself is not tested.
        /// </summary>
        public static DependencyObject FindChild(DependencyObject parent, string childName)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is FrameworkElement element && element.Name == childName)
                {
                    return child;
                }

                var descendant = FindChild(child, childName);
                if (descendant != null)
                {
                    return descendant;
                }
            }

            return null;
        }
    }
}
