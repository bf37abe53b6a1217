/*
 * Places a WPF Image on the report document, moving to a new page when it does not fit.
 * DrawContent first caps the image size by orientation, then measures and arranges it against the
 * page's maximum size. If the image is taller than the current page's free space, it calls
 * document.AddPage with the item's page type and measures again. Otherwise it appends the image to
 * the page content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfReportMaker.Logic.Items
{
    /// <summary>
    /// Картинка!
    /// </summary>
    public class ImageItem : DocumentItem
    {
        private Image Image;
        private HorizontalAlignment Alignment;

        public ImageItem(PageType pageType, Image image, HorizontalAlignment alignment)
            : base(pageType)
        {
            this.Image = image;
            this.Alignment = alignment;
        }

        internal override void DrawContent(Document document)
        {
            base.DrawContent(document);
            Image.HorizontalAlignment = Alignment;

            if (document.CurrentPage.PageType == PageType.Portrate)
            {
                // In portrait, both caps come from the page width less 20, so the image is bounded
                // by a square; a 600-wide page gives at most 580 by 580.
                Image.MaxWidth = document.CurrentPage.MaxSize.Width - 20;
                Image.MaxHeight = (document.CurrentPage.MaxSize.Width - 20);
            }
            else
            {
                Image.MaxWidth = document.CurrentPage.MaxSize.Width;
                Image.MaxHeight = document.CurrentPage.MaxSize.Height;
            }

            bool itemInserted = false;
            while (!itemInserted)
            {
                Image.Measure(document.CurrentPage.MaxSize);
                Image.Arrange(new Rect(0, 0, Image.DesiredSize.Width, Image.DesiredSize.Height));
                // This runs before the fit test, so an image taller than any page throws instead
                // of adding pages.
                if (Image.DesiredSize.Height > document.CurrentPage.MaxSize.Height)
                {
                    throw new System.Exception("Image item has exceeded page max height");
                }

                if (Image.DesiredSize.Height > document.CurrentPage.GetAvailableContentPlace().Height)
                    document.AddPage(this.PageType);
                else
                {
                    document.CurrentPage.Content.Children.Add(Image);
                    itemInserted = true;
                }
            }

        }
    }
}
