using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using dorteTro.Tools;

namespace dorteTro.Behaviours
{
    /// <summary>
    /// Puts the attached element's text through the translator: a TextBlock's Text, or a
    /// ContentControl's Content when that is a string.
    /// </summary>
    public class TranslationTextBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            TextBlock textBlock = AssociatedObject as TextBlock;
            ContentControl contentControl = AssociatedObject as ContentControl;
            if (textBlock != null)
                textBlock.Text = Translator.Translate(textBlock.Text);
            else if (contentControl != null && contentControl.Content is string)
                contentControl.Content = Translator.Translate((string)contentControl.Content);
        }
    }
}
