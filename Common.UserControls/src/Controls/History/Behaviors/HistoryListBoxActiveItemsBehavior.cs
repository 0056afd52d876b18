/*
 * Recolours the StepNameText block of each history list item whenever the selection changes. The
 * selected step and every step after it get the applied colour, and the steps before it get the
 * unapplied colour.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Common.MVVM.Helper;
using System.Windows.Interactivity;

namespace Common.UserControls.Controls.History.Behaviors
{
    public class HistoryListBoxActiveItemsBehavior : Behavior<ListBox>
    {
        private static readonly SolidColorBrush _unAppliedStepTextColor = 
            ((SolidColorBrush)new BrushConverter().ConvertFrom("#a1a1a1"))!;
        private static readonly SolidColorBrush _appliedStepTextColor = 
            ((SolidColorBrush)new BrushConverter().ConvertFrom("#ffffff"))!;
        
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        }
        
        private static void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RecolorItems(sender);
        }
        
        private static void RecolorItems(object sender)
        {
            // With no selection, the existing colours are left as they are.
            if (sender is not ListBox lb || lb.SelectedItem == null)
            {
                return;
            }
            
            // The colour starts as unapplied and switches once the loop reaches the selected
            // index. With five items and index 2 selected, items 0 and 1 stay unapplied and items
            // 2 to 4 become applied.
            var color = _unAppliedStepTextColor;
            for (int idx = 0; idx < lb.Items.Count; idx++)
            {
                if (idx == lb.SelectedIndex)
                    color = _appliedStepTextColor;
                // Items without a generated container are skipped, and the brush is assigned only
                // when it differs from the current one.
                if (lb.ItemContainerGenerator.ContainerFromIndex(idx) is ListBoxItem listBoxItem
                    && UIHelper.FindChild(listBoxItem, "StepNameText") is TextBlock stepNameText
                    && !Equals(stepNameText.Foreground, color))
                    stepNameText.Foreground = color;
            }
        }
    }
}
