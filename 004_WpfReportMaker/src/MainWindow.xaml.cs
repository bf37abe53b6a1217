/*
 * Shows saved report sessions as printable documents. LoadSession builds one Document per run
 * report and lists it, keeping the Document in the list item's Tag. Selecting an item puts that
 * Document's FixedDocument into the viewer. The print binding prints the shown document through a
 * dialog, either whole or limited to a user page range, and another handler shows or hides the
 * left panel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps;
using System.Windows.Media;
using System.Printing;
using Additionals;
using BraleNex;
using CustomDocumentViewer;
using WpfReportMaker.Logic;
using WpfReportMaker.Logic.Items;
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
            // The viewer's own print handling would take the command before the window's binding.
            Viewer.CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, OnPrintCommandExecuted, OnPrintCommandExecute));
           
        }

        /// <summary>
        /// Reads a session saved by BraleNex.SaveToXml and lists one document per run report: the
        /// name of each report, then its rows.
        /// </summary>
        public void LoadSession(string fileName)
        {
            BraleNex.BraleNex session = new BraleNex.BraleNex();
            session.LoadFromXml(XmlHelper.LoadDocument(fileName).DocumentElement);
            Typeface typeface = new Typeface("Segoe UI");
            foreach (RunReport runReport in session.reports)
            {
                Document document = new Document();
                foreach (Report report in runReport.reports)
                {
                    // Each report name is drawn at size 16, then each of its rows at size 12, all
                    // portrait and left aligned.
                    document.Draw(new TextItem(PageType.Portrate, report.Name, TextAlignment.Left, typeface, 16));
                    foreach (ReportRow row in report)
                        document.Draw(new TextItem(PageType.Portrate, row.ToString(), TextAlignment.Left, typeface, 12));
                }
                // A run report with an empty FileName is listed under a fixed title instead.
                string title = runReport.FileName == "" ? "Среднее" : runReport.FileName;
                // The Tag carries the built Document so OnDocumentSelected can get it back without
                // rebuilding.
                DocumentsList.Items.Add(new ListViewItem { Content = title, Tag = document });
            }
            DocumentsList.SelectedIndex = 0;
        }

        private void OnDocumentSelected(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null when nothing is selected, and the check then leaves the
            // viewer unchanged.
            ListViewItem item = DocumentsList.SelectedItem as ListViewItem;
            if (item != null)
                Viewer.Document = ((Document)item.Tag).FixedDocument;
        }
      
        private void OnPrintCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Printing is always allowed, and marking the event handled stops the query from
            // routing any further.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void OnPrintCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentViewer viewer = e.Source as DocumentViewer;

            List<int> list = new List<int>();

            System.Windows.Controls.PrintDialog dlg = new System.Windows.Controls.PrintDialog();
            // The default queue and its default ticket are set before the dialog opens, so the
            // dialog starts with them.
            dlg.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();


           
           
            dlg.PrintTicket = dlg.PrintQueue.DefaultPrintTicket;
            dlg.UserPageRangeEnabled = true;


            // The ticket is the queue's default ticket, so portrait is set on it before the dialog
            // is shown.
            dlg.PrintTicket.PageOrientation = PageOrientation.Portrait;



            if (dlg.ShowDialog() == true)
            {
                DocumentPaginator paginator = null;

                // A user page range wraps the viewer's paginator with that range, and otherwise
                // the whole document is wrapped.
                if (dlg.PageRangeSelection == PageRangeSelection.UserPages)

                    paginator = new PrintingPaginator(viewer.Document.DocumentPaginator, dlg.PageRange);

                else

                    paginator = new PrintingPaginator(viewer.Document.DocumentPaginator);


                // The text "printing" is the description given to the print job.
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
            // A Hidden panel counts as not collapsed, so it becomes Collapsed rather than Visible.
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
