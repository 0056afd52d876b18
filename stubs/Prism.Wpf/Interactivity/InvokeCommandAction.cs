/*
 * Stand-in for Prism's InvokeCommandAction (Prism.Interactivity), written for this program: an
 * action of an Interaction.Triggers event trigger that executes its command with its
 * CommandParameter, or, when none is set, with the event's arguments, so a view model can take
 * for example the DragEventArgs of a drop.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using TriggerAction = System.Windows.Interactivity.TriggerAction;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity")]

namespace Prism.Interactivity
{
    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            var commandParameter = ReadLocalValue(CommandParameterProperty) == DependencyProperty.UnsetValue
                ? parameter
                : CommandParameter;
            if (command != null && command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }
        }
    }
}
