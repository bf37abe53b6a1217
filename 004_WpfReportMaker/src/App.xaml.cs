using System.Windows;

namespace WpfReportMaker
{
    /// <summary>
    /// Opens the main window with the session file given as the first command-line argument.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow window = new MainWindow();
            if (e.Args.Length > 0)
                window.LoadSession(e.Args[0]);
            window.Show();
        }
    }
}
