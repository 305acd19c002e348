/*
 * A ContentControl hosting a TextBlock that shows its MultiLine text, breaking it into lines
 * wherever the text contains the two characters /n.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
namespace dorteTro.Base
{
    public class ExtendedTextBlock : ContentControl
    {
        public static readonly DependencyProperty MultiLineProperty = DependencyProperty.Register("MultiLine", typeof(string), typeof(ExtendedTextBlock), new PropertyMetadata(PropertyHasChanged));
        public string MultiLine
        {
            get { return (string)GetValue(MultiLineProperty); }
            set {


                SetValue(MultiLineProperty, value); }
        }

        public static void PropertyHasChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The Content must already be a TextBlock, or this cast throws.
            TextBlock B = (TextBlock)((ContentControl)obj).Content;
            string newstring = e.NewValue.ToString();
            if (newstring.Contains("/n"))
            {
                // A literal | in the text also splits it, since /n is first turned into |. For
                // "a/nb" this gives runs a and b, each followed by a LineBreak, the last one
                // included.
                newstring = newstring.Replace("/n", "|");
                string[] array = newstring.Split("|".ToCharArray());
                B.Inlines.Clear();
                for (int i = 0; i < array.Length; i++)
                {
                    Run R = new Run();
                    string S = array[i];
                    R.Text = S;
                    // The runs of an earlier value were cleared above, so they are replaced.
                    B.Inlines.Add(R);
                    B.Inlines.Add(new LineBreak());
                }
            }
            else
                B.Text = newstring;
        }
        public ExtendedTextBlock()
            : base()
        {
            

        }



    }
}
