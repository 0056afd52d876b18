/*
 * A WPF user control that carries a PopupInfo describing how its popup is placed.
 */
using System.Windows.Controls;

namespace Common.Infrastructure.DataModels
{
    public class EffectPopupControl : UserControl
    {
        public PopupInfo PopupInfo { get; set; }
    }
}
