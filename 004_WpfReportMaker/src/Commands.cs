using System.Windows.Input;

namespace WpfReportMaker
{
    /// <summary>
    /// The window's own commands.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Shows or hides the document list (F2).
        /// </summary>
        public static readonly RoutedUICommand HideTitle = new RoutedUICommand("Скрыть список документов", "HideTitle", typeof(Commands),
            new InputGestureCollection { new KeyGesture(Key.F2) });
    }
}
