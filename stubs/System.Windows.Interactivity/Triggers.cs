/*
 * Stand-in for System.Windows.Interactivity's triggers and actions, written for this program: an
 * EventTrigger in an element's Interaction.Triggers listens to the named CLR event of that element
 * and runs its actions, and InvokeCommandAction executes its command with its parameter when the
 * command can execute. Triggers and actions are Freezables held in collections set on the element,
 * so the actions' bindings see the element's DataContext.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Freezable
    {
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        // A property of the trigger, so the actions share its inheritance context.
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new PropertyMetadata(null));

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsPropertyKey.DependencyProperty);

        protected DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected abstract void OnAttached();

        protected abstract void OnDetaching();

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// Attaches each trigger added to it to the element it belongs to, and detaches removed ones.
    /// </summary>
    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject _associatedObject;
        private TriggerBase[] _attached = new TriggerBase[0];

        internal TriggerCollection(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            foreach (var trigger in _attached.Except(this))
            {
                trigger.Detach();
            }
            foreach (var trigger in this.Except(_attached))
            {
                trigger.Attach(_associatedObject);
            }
            _attached = this.ToArray();
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection(_associatedObject);
    }

    public class EventTrigger : TriggerBase
    {
        private string _eventName;
        private EventInfo _event;
        private Delegate _handler;

        /// <summary>
        /// A name set while attached moves the trigger to that event.
        /// </summary>
        public string EventName
        {
            get => _eventName;
            set
            {
                OnDetaching();
                _eventName = value;
                OnAttached();
            }
        }

        protected override void OnAttached()
        {
            if (AssociatedObject == null || _eventName == null)
            {
                return;
            }

            _event = AssociatedObject.GetType().GetEvent(_eventName)
                     ?? throw new ArgumentException("The element has no event " + _eventName + ".");
            // The handler takes (object, EventArgs), which every event handler type of the
            // framework accepts.
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this,
                typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetaching()
        {
            _event?.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
        }

        private void OnEvent(object sender, EventArgs args)
        {
            InvokeActions(args);
        }
    }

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
            var commandParameter = GetCommandParameter(parameter);
            if (command != null && command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }
        }

        /// <summary>
        /// The command gets its CommandParameter; the event's arguments are passed for a subclass
        /// to choose.
        /// </summary>
        protected virtual object GetCommandParameter(object eventArgs)
        {
            return CommandParameter;
        }
    }
}
