using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using dorteTro.Controls;


namespace dorteTro.Controls
{
    public class AdornerBehavior : Behavior<Canvas>
    {
        private Adorner adorner;

        protected override void OnAttached()
        {
            base.OnAttached();

            // Loaded can fire more than once; OnLoaded guards against creating a second adorner.
            AssociatedObject.Loaded += OnLoaded;
            //Code comes in to this part twice. Hence proper actions has been taken for this.
        }

        /// <summary> 
        /// Creates the Adorner and connecting Dependency Properties for dragging. 
        /// </summary> 
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only the first load adds an adorner to the canvas.
            if (adorner != null)
                return;

            adorner = new Adorner();
            AdornerRect myAdornerObject = null;
            foreach (FrameworkElement frmElement in AssociatedObject.Children)
            {
                // The adorned object is found by child name "AdornerRect", and its content must be
                // an AdornerRect; a null content aborts and clears the adorner so a later load can
                // retry.
                if (frmElement.Name == "AdornerRect")
                {
                    myAdornerObject =
                        (AdornerRect)((ContentControl)frmElement).Content;
                    if (myAdornerObject == null)
                    {
                        adorner = null;
                        return;
                    }
                    adorner.SetAdornedObject(myAdornerObject);
                }
            }
            // If no child matched, no adorner is added, as its mouse handlers need an adorned
            // object; a later load can retry.
            if (myAdornerObject == null)
            {
                adorner = null;
                return;
            }
            AssociatedObject.Children.Add(adorner);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= OnLoaded;
        }
    }
}
