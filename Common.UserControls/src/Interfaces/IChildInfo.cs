/*
 * Lets an implementer report the layout rectangle of the child at an item index.
 */
using System.Windows;

namespace Common.UserControls.Interfaces;

public interface IChildInfo
{
    Rect GetChildRect(int itemIndex);
}
