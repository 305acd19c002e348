/*
 * A TextBox subclass that adds nothing to the base control.
 */
using System.Windows.Controls;

namespace dorteTro.Base
{
    public class ExtendedTextBox : TextBox
    {
        public ExtendedTextBox()
            : base() 
        {

            
        }

    }
}
