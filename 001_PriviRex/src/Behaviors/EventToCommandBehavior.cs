/*
 * Forwards any named event of a view to a bound command. On attach it looks the event up by
 * reflection, builds a handler delegate of the event's type and adds it; on detach it removes that
 * same delegate. The behaviour copies the view's binding context, so a Command binding resolves
 * against the view's data.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriviRex.Behaviors
{
    /// <summary>
    /// Runs Command whenever the view raises the event named EventName; the command binds
    /// against the view's binding context.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private View _view;
        private EventInfo _event;
        /// <summary>
        /// Only one view, event and delegate are kept, so an instance serves one view at a time;
        /// detaching needs this same delegate to remove it.
        /// </summary>
        private Delegate _handler;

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

        protected override void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);
            _view = view;
            BindingContext = view.BindingContext;
            view.BindingContextChanged += OnViewBindingContextChanged;
            // EventName must be set before attaching; an unknown name throws.
            _event = view.GetType().GetRuntimeEvent(EventName);
            if (_event == null)
            {
                throw new ArgumentException($"{view.GetType().Name} has no event {EventName}");
            }
            // OnEvent takes EventArgs, so it can bind to handler types whose argument derives from
            // EventArgs.
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(view, _handler);
        }

        protected override void OnDetachingFrom(View view)
        {
            _event.RemoveEventHandler(view, _handler);
            view.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(view);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view.BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // Runs with a null parameter, and only when the command allows it.
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }
}
