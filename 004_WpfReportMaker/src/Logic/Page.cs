/*
 * Builds one fixed page in portrait or landscape orientation. The page template is placed inside a
 * fixed margin, its number text is filled in, and its content panel is exposed for items. Items
 * ask how much height is still free before adding more.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WpfReportMaker.Templates;

namespace WpfReportMaker.Logic
{
    /// <summary>
    /// One A4 page, showing Templates/PageTemplate.xaml with its number and the items' content.
    /// </summary>
    public class Page
    {
        private const double Margin = 40;
        private const double HeaderHeight = 40;

        public PageType PageType { get; private set; }
        public FixedPage FixedPage { get; private set; }

        /// <summary>
        /// The size of the content area.
        /// </summary>
        public Size MaxSize { get; private set; }

        public Panel Content { get; private set; }

        public Page(PageType pageType, int number)
        {
            PageType = pageType;
            // Sizes are in WPF units of 1/96 inch, so 793.7 x 1122.5 is A4 (210 x 297 mm); any
            // other PageType swaps the two.
            Size size = pageType == PageType.Portrate ? new Size(793.7, 1122.5) : new Size(1122.5, 793.7);
            // In portrait this is 793.7 - 80 = 713.7 wide and 1122.5 - 80 - 40 = 1002.5 high,
            // leaving room for the margins and the header.
            MaxSize = new Size(size.Width - 2 * Margin, size.Height - 2 * Margin - HeaderHeight);
            // The template's height includes the header, so in portrait it is 1122.5 - 80 =
            // 1042.5.
            PageTemplate template = new PageTemplate { Width = MaxSize.Width, Height = size.Height - 2 * Margin };
            template.pageNumberText.Text = number.ToString();
            Content = template.content;
            FixedPage = new FixedPage { Width = size.Width, Height = size.Height };
            // The template is offset by the margin on the left and top.
            FixedPage.SetLeft(template, Margin);
            FixedPage.SetTop(template, Margin);
            FixedPage.Children.Add(template);
        }

        /// <summary>
        /// MaxSize less the height that the content already takes.
        /// </summary>
        public Size GetAvailableContentPlace()
        {
            // Measuring with unbounded height makes DesiredSize the content's full natural height
            // rather than a clipped one.
            Content.Measure(new Size(MaxSize.Width, double.PositiveInfinity));
            // When the content already overflows MaxSize, the free height is 0 rather than
            // negative.
            return new Size(MaxSize.Width, System.Math.Max(0, MaxSize.Height - Content.DesiredSize.Height));
        }
    }
}
