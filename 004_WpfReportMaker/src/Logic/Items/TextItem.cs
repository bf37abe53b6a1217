/*
 * Wraps text in a single wrapping TextBlock and adds it to the document's current page, breaking
 * to a new page when the remaining space is too short. Three constructors build the block: plain
 * text with an explicit font, an array of Runs, or a single Run whose background is moved onto the
 * whole block with padding. CreateBlock reads SimpleText, so each constructor sets it first.
 * DrawContent sets the width to the page width less 20, measures with unbounded height, and throws
 * if the block exceeds a full page. Otherwise it adds a page when needed, then appends the block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace WpfReportMaker.Logic.Items
{
    /// <summary>
    /// Текст!
    /// </summary>
    public class TextItem : DocumentItem
    {
        private TextBlock TextBlock;

        /// <summary>
        /// <b>Истина</b> если <see cref="TextBlock"/> не содержит кастомных кусков текста в <see cref="Inline"/>.
        /// </summary>
        private bool SimpleText;

        /// <summary>
        /// Делаем обычный
        /// </summary>
        public TextItem(PageType pageType, string text, TextAlignment alignment, Typeface typeFace, double fontSize)
            : base(pageType)
        {
            this.SimpleText = true;
            CreateBlock(pageType, text, alignment, typeFace, fontSize);
        }

        /// <summary>
        /// Делаем специальный
        /// </summary>
        public TextItem(PageType pageType, Run[] runs, TextAlignment alignment, Typeface typeFace, double fontSize)
            : base(pageType)
        {
            this.SimpleText = false;
            CreateBlock(pageType, "", alignment, typeFace, fontSize);
            TextBlock.Inlines.AddRange(runs);
        }

        /// <summary>
        /// Делаем суперспециальный
        /// </summary>
        public TextItem(PageType pageType, Run run, TextAlignment alignment, Typeface typeFace, double fontSize)
            : base(pageType)
        {
            this.SimpleText = false;
            CreateBlock(pageType, "", alignment, typeFace, fontSize);
            TextBlock.Inlines.Add(run);
            TextBlock.Background = run.Background;
            TextBlock.Padding = new Thickness(5, 4, 3, 4);
            // Remove run background. If we don't do it, there will be blank 10px space before inline
            run.Background = null;
        }

        private void CreateBlock(PageType pageType, string text, TextAlignment alignment, Typeface typeFace, double fontSize)
        {
            this.TextBlock = new TextBlock();

            if (SimpleText)
            {
                // Only plain text is validated: a null typeface or a zero font size throws. The
                // Run constructors do not use typeFace or fontSize.
                if ((typeFace == null) || fontSize == 0)
                    throw new Exception("Wrong textitem parameters");
                TextBlock.Text = text;
                TextBlock.FontFamily = typeFace.FontFamily;
                TextBlock.FontSize = fontSize;
            }

            TextBlock.TextAlignment = alignment;
            TextBlock.TextWrapping = TextWrapping.Wrap;
        }

        internal override void DrawContent(Document document)
        {
            base.DrawContent(document);
            TextBlock.Width = document.CurrentPage.MaxSize.Width - 20;
            TextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            if (TextBlock.DesiredSize.Height > document.CurrentPage.MaxSize.Height)
            {
                throw new System.Exception("Textblock has exceeded page max height");
            }

            // After AddPage, the block is appended without a recheck, relying on the full-page
            // height check above.
            if (document.CurrentPage.GetAvailableContentPlace().Height < TextBlock.DesiredSize.Height)
            {
                document.AddPage(this.PageType);
            }
            document.CurrentPage.Content.Children.Add(TextBlock);
        }
    }
}
