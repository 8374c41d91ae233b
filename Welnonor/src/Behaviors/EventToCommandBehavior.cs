/*
 * Lets a command run from any event of a view. On attach it looks the event up by name through
 * reflection, builds a delegate of the event's own handler type bound to the private OnEvent, and
 * subscribes it. On detach it unsubscribes that same delegate. EventName is read only at attach
 * time, so it must be set before the behavior is added, and changing it later has no effect.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Welnonor.Behaviors.Base;
using Xamarin.Forms;

namespace Welnonor.Behaviors
{
    /// <summary>
    /// Runs a command when the view raises the named event. The command gets the event args, or
    /// what EventArgsConverter makes of them.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<View>
    {
        #region Bindable properties
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));
        #endregion

        #region Fields
        EventInfo _eventInfo;
        Delegate _eventHandler;
        #endregion

        #region Properties
        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public IValueConverter EventArgsConverter
        {
            get { return (IValueConverter)GetValue(EventArgsConverterProperty); }
            set { SetValue(EventArgsConverterProperty, value); }
        }
        #endregion

        #region Overriden Methods
        protected override void OnAttachedTo(View visualElement)
        {
            base.OnAttachedTo(visualElement);
            _eventInfo = visualElement.GetType().GetRuntimeEvent(EventName);
            if (_eventInfo == null)
                throw new ArgumentException(string.Format("EventToCommandBehavior: no event named {0}", EventName));
            // CreateDelegate binds OnEvent's (object, object) signature to the event's handler
            // type through parameter contravariance, which relies on the handler's parameters
            // being reference types.
            _eventHandler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(visualElement, _eventHandler);
        }

        protected override void OnDetachingFrom(View view)
        {
            // The null-conditional covers a detach with no completed attach; the stored delegate
            // is kept because removal needs the very instance that was added.
            _eventInfo?.RemoveEventHandler(view, _eventHandler);
            base.OnDetachingFrom(view);
        }
        #endregion

        #region Event Handlers
        void OnEvent(object sender, object eventArgs)
        {
            // The converter gets no parameter and no culture; with no converter the raw event args
            // become the command parameter.
            var parameter = EventArgsConverter != null ? EventArgsConverter.Convert(eventArgs, typeof(object), null, null) : eventArgs;
            // A missing command, or one whose CanExecute rejects the parameter, turns the event
            // into a no-op.
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
        #endregion
    }
}
