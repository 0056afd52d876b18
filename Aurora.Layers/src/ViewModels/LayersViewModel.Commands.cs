/*
 * The commands of the Show Mask and Hide Mask entry of the layers panel's menu. The entry holds
 * one of them at a time, the one for the action its next click performs.
 */
using Prism.Commands;

namespace Aurora.Layers.ViewModels
{
    public partial class LayersViewModel
    {
        public DelegateCommand ShowMaskCommand => _showMaskCommand ?? (_showMaskCommand = new DelegateCommand(ExecuteShowMask));

        public DelegateCommand HideMaskCommand => _hideMaskCommand ?? (_hideMaskCommand = new DelegateCommand(ExecuteHideMask));
    }
}
