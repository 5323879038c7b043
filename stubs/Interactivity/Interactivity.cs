// STAND-IN for System.Windows.Interactivity (the Blend behaviours library, which no registry
// serves): a behaviour attached to an element through the Interaction.Behaviors collection.
using System.Collections.ObjectModel;
using System.Windows;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        protected DependencyObject AssociatedObjectBase { get; private set; }

        /// <summary>
        /// Attach here checks nothing: it takes an element of any type, and a behaviour already
        /// attached to another element. The Blend library throws InvalidOperationException in both
        /// cases.
        /// </summary>
        internal void Attach(DependencyObject element)
        {
            AssociatedObjectBase = element;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObjectBase = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>A behaviour for elements of type T.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get { return (T)AssociatedObjectBase; } }
    }

    /// <summary>The behaviours of one element: adding attaches a behaviour, removing detaches it.</summary>
    public class BehaviorCollection : ObservableCollection<Behavior>
    {
        private readonly DependencyObject _owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            var behaviors = (BehaviorCollection)element.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(element);
                element.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
