/*
 * Wraps another paginator so that printing sees only a slice of its pages. The constructor fixes
 * the slice once, and each page request is shifted onto the wrapped paginator. Page size and
 * source are passed through to the wrapped paginator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CustomDocumentViewer
{
    /// <summary>
    /// Prints the pages of the viewer's paginator: all of them, or only those of a page range.
    /// </summary>
    public class PrintingPaginator : DocumentPaginator
    {
        private readonly DocumentPaginator paginator;
        private readonly int firstPage;
        private readonly int pageCount;

        public PrintingPaginator(DocumentPaginator paginator)
            : this(paginator, new PageRange(1, int.MaxValue))
        {
        }

        /// <summary>
        /// The range counts pages from 1, both ends included.
        /// </summary>
        public PrintingPaginator(DocumentPaginator paginator, PageRange pageRange)
        {
            this.paginator = paginator;
            // The wrapped page count must be final before the slice is clipped against it.
            paginator.ComputePageCount();
            // This is the zero-based index of the first printed page; a PageFrom of 0 or below is
            // treated as 1.
            firstPage = Math.Max(pageRange.PageFrom, 1) - 1;
            // For the range 3..5 of a 10-page document, firstPage is 2 and pageCount is 5 - 2 = 3.
            // The range 12..15 gives 10 - 11 = -1, clamped to 0. The one-argument constructor's
            // int.MaxValue end takes every page.
            pageCount = Math.Max(0, Math.Min(pageRange.PageTo, paginator.PageCount) - firstPage);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // Page 0 of the slice is page firstPage of the wrapped paginator.
            return paginator.GetPage(firstPage + pageNumber);
        }

        public override bool IsPageCountValid
        {
            // The count was computed in the constructor and does not change afterwards.
            get { return true; }
        }

        public override int PageCount
        {
            get { return pageCount; }
        }

        public override Size PageSize
        {
            get { return paginator.PageSize; }
            set { paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return paginator.Source; }
        }
    }
}
