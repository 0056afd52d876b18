/*
 * Stand-in for Prism's InvokeCommandAction (Prism.Interactivity), written for this program: an
 * action of an Interaction.Triggers event trigger that executes its command with its
 * CommandParameter, or, when none is set, with the event's arguments, so a view model can take
 * for example the DragEventArgs of a drop.
 */
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity")]

namespace Prism.Interactivity
{
    public class InvokeCommandAction : System.Windows.Interactivity.InvokeCommandAction
    {
        protected override object GetCommandParameter(object eventArgs)
        {
            return ReadLocalValue(CommandParameterProperty) == DependencyProperty.UnsetValue ? eventArgs : CommandParameter;
        }
    }
}
