/*
 * Replaces an element's Interaction behaviors through the Behaviors attached property. Whenever
 * its value changes on a UIElement, that element's behaviors are cleared and one new
 * TranslationTextBehavior is added. The strings in the assigned collection are never read, so only
 * the change itself matters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using dorteTro.Behaviours;
using System.Collections.ObjectModel;

namespace dorteTro.Controls
{
    public class StylizedBehaviorCollection : Collection<string>
    {
        public StylizedBehaviorCollection()
        {

        }
    }
    public class StylizedBehaviors
    {

        public static StylizedBehaviorCollection GetBehaviors(DependencyObject uie)
        {
            return (StylizedBehaviorCollection)uie.GetValue(BehaviorsProperty);
        }

        public static void SetBehaviors(DependencyObject uie, StylizedBehaviorCollection value)
        {
            uie.SetValue(BehaviorsProperty, value);
        }

        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(StylizedBehaviorCollection),
            typeof(StylizedBehaviors), new PropertyMetadata(OnPropertyChanged));


        /// <summary>
        /// Runs on each change of the value, including a change to null; objects that are not
        /// UIElements are skipped.
        /// </summary>
        static void OnPropertyChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
        {
            if (!(dpo is UIElement)) return;
            BehaviorCollection behaviors = Interaction.GetBehaviors((UIElement)dpo);
            // always clear before adding new behaviors
            behaviors.Clear();
            // A new instance per call, since one Behavior instance attaches to one object at a
            // time.
            Behavior b = new TranslationTextBehavior();
            behaviors.Add(b);
        }
    }
}
