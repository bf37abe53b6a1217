/*
 * Inserts Amount empty TextBlocks as vertical spacing. For each one, DrawContent sets the width to
 * the page width less 20 and measures it. It adds the block if the current page has more free
 * height than the block needs. Otherwise it either starts a new page of the item's type and places
 * the block there, or, when AddToNewPage is false, stops and skips the remaining blocks.
 */
using System.Windows.Controls;

namespace WpfReportMaker.Logic.Items
{
    /// <summary>
    /// Пустой блок! 
    /// </summary>
    public class NewlineItem : DocumentItem
    {
        /// <summary>
        /// Если <b>истина</b>, то пустые коробочки при отсутствии свободного места будут переноситься на новый лист.
        /// </summary>
        private bool AddToNewPage { get; set; }

        /// <summary>
        /// Сколько пустых некробробочек
        /// </summary>
        private int Amount { get; set; }

        public NewlineItem(PageType pageType, int amount, bool addToNewPage)
            : base(pageType)
        {
            this.AddToNewPage = addToNewPage;
            this.Amount = amount;
        }

        /// <summary>
        /// This is the single-block form, so Amount is fixed at 1.
        /// </summary>
        public NewlineItem(PageType pageType, bool addToNewPage)
            : base(pageType)
        {
            this.AddToNewPage = addToNewPage;
            this.Amount = 1;
        }

        internal override void DrawContent(Document document)
        {
            base.DrawContent(document);

            for (int i = 0; i < Amount; i++)
            {
                TextBlock nl = new TextBlock();
                nl.Width = document.CurrentPage.MaxSize.Width - 20;
                // Width is fixed but height is unbounded, so DesiredSize.Height is the block's
                // natural height.
                nl.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));

                // The test is strict greater-than, so free height exactly equal to the block's
                // height counts as no room.
                if (document.CurrentPage.GetAvailableContentPlace().Height > nl.DesiredSize.Height)
                    document.CurrentPage.Content.Children.Add(nl);
                else
                    if (AddToNewPage)
                    {
                        document.AddPage(this.PageType);
                        document.CurrentPage.Content.Children.Add(nl);
                    }
                    else
                        return;
            }
        }
    }
}
