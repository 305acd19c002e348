// Replacement for Prism 4's events, commands, view-model base and logging contract, written from
// their callers in this project: one event instance per type, whose Publish hands the payload to
// every subscriber on the publisher's thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Events
{
    public abstract class EventBase { }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// Subscribe returns nothing here, whereas Prism's returns a SubscriptionToken; there is
        /// also no Unsubscribe.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, false);
        }

        /// <summary>Subscribers are always kept alive; the flag is accepted as Prism's is.</summary>
        public void Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            lock (subscribers) subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (subscribers) current = subscribers.ToArray();
            foreach (Action<TPayload> action in current)
                action(payload);
        }
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    [Export(typeof(IEventAggregator))]
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase e;
                if (!events.TryGetValue(typeof(TEventType), out e))
                    events.Add(typeof(TEventType), e = new TEventType());
                return (TEventType)e;
            }
        }
    }
}

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// CanExecuteChanged is never raised in this stub, whereas Prism's DelegateCommand raises
        /// it from RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) { return canExecuteMethod == null || canExecuteMethod((T)parameter); }
        public void Execute(object parameter) { executeMethod((T)parameter); }
    }
}

namespace Microsoft.Practices.Prism.ViewModel
{
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// PropertyChanged is never raised in this stub, whereas Prism's NotificationObject raises
        /// it through RaisePropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

namespace Microsoft.Practices.Prism.Logging
{
    public enum Category { Debug, Exception, Info, Warn }
    public enum Priority { None, High, Medium, Low }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
