using System.Windows;
using System.Windows.Controls;

namespace WpfReportMaker.Templates
{
    /// <summary>
    /// Interaction logic for PageTemplate.xaml
    /// </summary>
    public partial class PageTemplate : UserControl
    {
        public PageTemplate()
        {
            // Named elements such as pageNumberText are null until this runs.
            InitializeComponent();
        }
    }
}
