/*
 * Stand-in for Prism's PubSubEvent and PubSubEvent<T> (Prism.Events), written for this program.
 * A subscription holds its action weakly unless keepSubscriberReferenceAlive is true, so a
 * subscriber that is collected stops receiving; Unsubscribe ends delivery at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        /// <summary>
        /// Each live subscriber's delegate is handed to invoke, which calls it as its own type, so
        /// an exception in a handler arrives as itself.
        /// </summary>
        protected void InternalPublish(Action<Delegate> invoke)
        {
            List<Subscription> current;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                current = _subscriptions.ToList();
            }

            foreach (var subscription in current)
            {
                var action = subscription.GetAction();
                if (action == null)
                {
                    continue;
                }

                switch (subscription.ThreadOption)
                {
                    // When no SynchronizationContext is set, this stub calls a UIThread subscriber
                    // on the publisher's thread, unlike Prism, which throws
                    // InvalidOperationException when such a subscription is made.
                    case ThreadOption.UIThread when SynchronizationContext != null:
                        SynchronizationContext.Post(_ => invoke(action), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => invoke(action));
                        break;
                    default:
                        invoke(action);
                        break;
                }
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => Equals(s.GetAction(), action));
            }
        }

        private class Subscription
        {
            private readonly Delegate _strongAction;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public Subscription(Delegate action, ThreadOption threadOption, bool keepAlive)
            {
                ThreadOption = threadOption;
                // In this stub a null action fails here with NullReferenceException, unlike Prism,
                // which throws ArgumentNullException for a null subscriber.
                if (keepAlive || action.Target == null)
                {
                    _strongAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                    _delegateType = action.GetType();
                }
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public ThreadOption ThreadOption { get; }

            public bool IsAlive => _strongAction != null || _target.IsAlive;

            public Delegate GetAction()
            {
                if (_strongAction != null)
                {
                    return _strongAction;
                }

                var target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish() => InternalPublish(action => ((Action)action)());

        public void Unsubscribe(Action action) => InternalUnsubscribe(action);
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish(TPayload payload) => InternalPublish(action => ((Action<TPayload>)action)(payload));

        public void Unsubscribe(Action<TPayload> action) => InternalUnsubscribe(action);
    }
}
