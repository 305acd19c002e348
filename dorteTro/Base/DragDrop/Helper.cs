using System.Windows;

namespace dorteTro.Base.DragDrop
{
    /// <summary>
    /// Gives DragDropManager the element on which it tracks the pointer and sets the cursor.
    /// </summary>
    public class Helper
    {
        public static readonly Helper Instance = new Helper();

        /// <summary>
        /// The application's RootVisual.
        /// </summary>
        public FrameworkElement GetTopContainer()
        {
            return (FrameworkElement)Application.Current.RootVisual;
        }
    }
}
