using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps;
using System.Printing;
using CustomDocumentViewer;
using WpfReportMaker.Templates;

namespace WpfReportMaker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static Commands commands = new Commands();
        
        public MainWindow()
        {
  
            InitializeComponent();

           
        }

      

      
        private void OnPrintCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void OnPrintCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentViewer viewer = e.Source as DocumentViewer;

            List<int> list = new List<int>();

            System.Windows.Controls.PrintDialog dlg = new System.Windows.Controls.PrintDialog();
            dlg.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();


           
           
            // The ticket is taken from the queue set just above, so the queue must be assigned
            // first. The portrait setting below changes this ticket.
            dlg.PrintTicket = dlg.PrintQueue.DefaultPrintTicket;
            // Lets the user enter a page range, which is read back after the dialog closes.
            dlg.UserPageRangeEnabled = true;


            dlg.PrintTicket.PageOrientation = PageOrientation.Portrait;



            if (dlg.ShowDialog() == true)
            {
                DocumentPaginator paginator = null;

                // Only a user page selection passes the range on; any other choice prints every
                // page.
                if (dlg.PageRangeSelection == PageRangeSelection.UserPages)

                    paginator = new PrintingPaginator(viewer.Document.DocumentPaginator, dlg.PageRange);

                else

                    paginator = new PrintingPaginator(viewer.Document.DocumentPaginator);


                dlg.PrintDocument(paginator, "printing");
            }
            e.Handled = true;
        }

        private void OnHideTitleCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void OnHideTitleCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Hidden also counts as shown here and becomes Collapsed, which frees the panel's
            // width for the viewer.
            if (LeftPanel.Visibility != Visibility.Collapsed)
            { LeftPanel.Visibility = Visibility.Collapsed; }
            else
            {
                LeftPanel.Visibility = Visibility.Visible;
            }
            e.Handled = true;
        }
    }
}
