/*
 * Keeps a list of Page objects alongside a FixedDocument holding their FixedPages in the same
 * order. Adding a page updates both, and drawing hands the item to its own DrawContent.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace WpfReportMaker.Logic
{
    /// <summary>
    /// Pages that items are drawn onto, and the FixedDocument of those pages for a DocumentViewer.
    /// </summary>
    public class Document
    {
        public List<Page> Pages { get; private set; }
        public FixedDocument FixedDocument { get; private set; }

        public Page CurrentPage
        {
            // The last page added; null before any page exists, which is how
            // DocumentItem.DrawContent knows to add the first one.
            get { return Pages.Count == 0 ? null : Pages[Pages.Count - 1]; }
        }

        public Document()
        {
            Pages = new List<Page>();
            FixedDocument = new FixedDocument();
        }

        public Page AddPage(PageType pageType)
        {
            // Page numbers start at 1 and follow the order pages are added.
            Page page = new Page(pageType, Pages.Count + 1);
            Pages.Add(page);
            // Each FixedPage must sit in a PageContent to join the FixedDocument.
            FixedDocument.Pages.Add(new PageContent { Child = page.FixedPage });
            return page;
        }

        public void Draw(DocumentItem item)
        {
            item.DrawContent(this);
        }
    }
}
