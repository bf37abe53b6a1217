namespace WpfReportMaker.Logic
{
    /// <summary>
    /// An item of a document, drawn onto the document's current page.
    /// </summary>
    public abstract class DocumentItem
    {
        public PageType PageType { get; private set; }

        protected DocumentItem(PageType pageType)
        {
            PageType = pageType;
        }

        /// <summary>
        /// Makes sure a page exists; the items then place their content on the current page.
        /// </summary>
        internal virtual void DrawContent(Document document)
        {
            if (document.CurrentPage == null)
                document.AddPage(PageType);
        }
    }
}
