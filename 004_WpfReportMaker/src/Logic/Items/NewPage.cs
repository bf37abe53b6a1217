/*
 * Page break item: it adds a page of its type only when the current page already has content.
 */
namespace WpfReportMaker.Logic.Items
{
    public class NewPage : DocumentItem
    {
        public NewPage(PageType pageType) : base(pageType)
        {
        }

        internal override void DrawContent(Document document)
        {
            if (document.CurrentPage.Content.Children.Count != 0)
                document.AddPage(this.PageType);
        }
    }
}
