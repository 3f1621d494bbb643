/*
 * Label drawn as an AlphaControl that paints no background of its own. In a normal parent it
 * paints in two passes: one hides it and makes the parent repaint beneath it, and the next draws
 * the text. Inside an alpha parent it draws straight onto the parent's Graphics and lays a
 * BackColor shade at alpha 128 behind the text. Text can be word-wrapped greedily, shrunk point by
 * point until it fits the control, or both. Wrapped lines are cached and re-made only when the
 * text, width or font change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;

namespace Intermec.Components.UI
{
    public class TransparentLabel : AlphaControl
    {
        private const byte bgAlphaLevel = 128;
        /// <summary>
        /// Toggles between the background pass and the text pass when the parent is not an alpha
        /// control.
        /// </summary>
        private bool _repaintBG = true;

        #region New Properties

        bool wordWrap = true;
        public bool WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; }
        }

        bool shrinkToFit = false;
        public bool ShrinkToFit
        {
            get { return shrinkToFit; }
            set { shrinkToFit = value; }
        }

        ContentAlignment textAlign = ContentAlignment.TopLeft;
        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; }
        }
        #endregion

        #region Overrides
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // Clearing the cache makes the next GetWrappedText re-wrap.
                this.wrappedText = null;
            }
        }
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                this.wrappedText = null;
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e) {}
        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, new Point(0, 0));
        }
        public override void Draw(Graphics graphics, Point offset)
        {
            // Background pass: the label hides, the parent is invalidated and updated at once, and
            // the label shows again. The next paint finds the flag false, re-arms it and goes on
            // to draw the text.
            if (!ParentIsAlphaControl && this._repaintBG)
            {
                this._repaintBG = false;
                this.Visible = false;
                base.Parent.Invalidate(new Rectangle(offset.X, offset.Y, Width, Height));
                base.Parent.Update();
                this.Visible = true;
                return;
            }
            else
            {
                this._repaintBG = true;
            }
            SolidBrush textBrush = new SolidBrush(ForeColor);
            
            SizeF bounds;
            int xOffset = 0;
            int heightBetweenLines;
            if (WordWrap)
            {
                if (ShrinkToFit)
                {
                    // The wrap width is ten pixels less than the control width.
                    WrapShrinkDraw(this.Text, this.Width - 10, this.Font, textBrush, graphics, offset);
                }
                else
                {
                    bounds = graphics.MeasureString(this.Text, this.Font);
                    // Line spacing comes from measuring the whole text once, not from each line.
                    heightBetweenLines = (int)bounds.Height;
                    string[] strings = GetWrappedText(this.Width - 10, graphics);
                    for (int i = 0; i < strings.Length; i++)
                    {
                        // Only TopCenter and TopRight move lines; every other alignment draws at x
                        // 0 from the top. For a 100-wide control and a 60-wide line, centering
                        // gives 20 and right alignment gives 40.
                        if (TextAlign == ContentAlignment.TopCenter)
                            xOffset = (int)((this.Width - (int)graphics.MeasureString(strings[i], this.Font).Width) / 2f);
                        else if (TextAlign == ContentAlignment.TopRight)
                            xOffset = this.Width - (int)graphics.MeasureString(strings[i], this.Font).Width;
                        if (ParentIsAlphaControl)
                        {
                            int xPadding = 2;
                            // The shade is as wide as the whole measured text plus 2 pixels on
                            // each side, and one line high.
                            AdvancedGraphics.Tools.ShadeRectangle(graphics, new Rectangle(offset.X - xPadding + xOffset, offset.Y + (heightBetweenLines * i), (int)bounds.Width + xPadding * 2, (int)bounds.Height), BackColor, bgAlphaLevel);
                        }
                        graphics.DrawString(strings[i], this.Font, textBrush, offset.X + xOffset, offset.Y + (heightBetweenLines * i));
                    }
                }
            }
            else
            {
                Font tmpFont;
                if (ShrinkToFit)
                {
                    // Without wrapping, the single line is shrunk as a whole until it fits both
                    // width and height.
                    tmpFont = this.FindBestFitFont(this.Text, this.Font, graphics);
                    if (TextAlign == ContentAlignment.TopCenter)
                    {
                        bounds = graphics.MeasureString(this.Text, tmpFont);
                        xOffset = (int)((this.Width - (int)bounds.Width) / 2f);
                    }
                    else if (TextAlign == ContentAlignment.TopRight)
                    {
                        bounds = graphics.MeasureString(this.Text, tmpFont);
                        xOffset = this.Width - (int)bounds.Width;
                    }
                    else
                    {
                        bounds = graphics.MeasureString(this.Text, tmpFont);
                    }
                    if (ParentIsAlphaControl)
                    {
                        AdvancedGraphics.Tools.ShadeRectangle(graphics, new Rectangle(offset.X + xOffset, offset.Y, (int)bounds.Width, (int)bounds.Height), BackColor, bgAlphaLevel);
                    }
                    graphics.DrawString(this.Text, tmpFont, textBrush, offset.X + xOffset, offset.Y);
                }
                else
                {
                    bounds = graphics.MeasureString(this.Text, this.Font);
                    if (TextAlign == ContentAlignment.TopCenter)
                        xOffset = (int)((this.Width - (int)bounds.Width) / 2f);
                    else if (TextAlign == ContentAlignment.TopRight)
                        xOffset = this.Width - (int)graphics.MeasureString(this.Text, this.Font).Width;
                    if (ParentIsAlphaControl)
                    {
                        AdvancedGraphics.Tools.ShadeRectangle(graphics, new Rectangle(offset.X + xOffset, offset.Y, (int)bounds.Width, (int)bounds.Height), BackColor, bgAlphaLevel);
                    }
                    graphics.DrawString(this.Text, this.Font, textBrush, offset.X + xOffset, offset.Y);
                }
            }
        }
        #endregion

        #region Wrapping

        private string[] wrappedText;
        private int maximumLength; // Maximum length of wrapped lines, this is used if this.Width changes.
        private Font lastWrappedFont; // used to check if the font has changed when calling GetWrappedText
        private string lastWrappedText;

        private string[] GetWrappedText(int maxLength, Graphics g)
        {
            return GetWrappedText(maxLength, this.Font, g);
        }


        private string[] GetWrappedText(int maxLength, Font font, Graphics g)
        {
            return GetWrappedText(Text, maxLength,font, g);
        }

        private string[] GetWrappedText(string text, int maxLength, Font font, Graphics g)
        {
            // Fonts are compared by name, size and style, so an equal font in a new object reuses
            // the cache; a null font forces a re-wrap.
            if (lastWrappedText != text || maximumLength != maxLength || lastWrappedFont == null || font == null || lastWrappedFont.Name != font.Name || lastWrappedFont.Size != font.Size || lastWrappedFont.Style != font.Style || wrappedText == null)
            {
                this.wrappedText = Wrap(text, maxLength, font, g);
                this.lastWrappedFont = font;
                this.maximumLength = maxLength;
                this.lastWrappedText = text;
            }
            return wrappedText;
        }


        private string[] Wrap(string text, int maxLength, Font font, Graphics g)
        {
            // Each delimiter starts a new token and stays at its front, so a line that begins with
            // such a token keeps its leading space or comma; a newline only starts a token and
            // does not force a break here.
            string[] words = SplitAndKeepDelimiters(text, new List<char>(new char[] {' ', '\n', '\r', '.', '\t', ',', ';', ':'}));
            ArrayList lines = new ArrayList();
            string line = "";
            foreach (string word in words)
            {
                // Text that starts with a delimiter yields an empty first token, which is skipped
                // here.
                if (word.Length > 0)
                {
                    // A token joins the line while line, token and a trailing space measure under
                    // maxLength; otherwise the line ends and the token starts the next. A token
                    // wider than maxLength still gets its own line, unsplit.
                    if (g.MeasureString(line + word + " ", font).Width < maxLength)
                    {
                        line += word;
                    }
                    else
                    {
                        if (line.Length > 0)
                        {
                            // Only trailing spaces are trimmed.
                            lines.Add(line.TrimEnd(new char[] { ' ' }));
                        }
                        line = word;
                    }
                }
            }
            if (line != "") { lines.Add(line.TrimEnd(new char[] { ' ' })); }
            string[] result = new string[lines.Count];
            lines.CopyTo(result, 0);
            return result;
        }

        private Font FindBestFitFont(string text, Font startFont, Graphics g)
        {
            SizeF bounds = g.MeasureString(text, startFont);
            while (startFont.Size > 1 && (bounds.Width > Width || bounds.Height > Height))
            {
                startFont = new Font(startFont.Name, startFont.Size - 1, startFont.Style);
                bounds = g.MeasureString(text, startFont);
            }
            return startFont;
        }
        private void WrapShrinkDraw(string text, int maxLength, Font startFont, Brush textBrush, Graphics g, Point offset)
        {
            string[] lines = GetWrappedText(text, maxLength, this.Font, g);
            SizeF textSize = MeasureStrings(lines, startFont, g);
            SizeF lastRun = new SizeF();
            Font tmpFont;
            int xOffset = 0;
            // Loops while the block is too big and the last pass changed its size, so a pass that
            // cannot shrink it ends the loop.
            while (textSize != lastRun && (textSize.Width > Width || textSize.Height > Height))
            {
                lastRun = textSize;
                if (textSize.Width > Width)
                {
                    // Each line is fitted on its own and the smallest font below the current one
                    // is kept; the text is then re-wrapped at that font.
                    for (int i = 0; i < lines.Length; i++)
                    {
                        tmpFont = FindBestFitFont(lines[i], startFont, g);
                        if (tmpFont.Size < startFont.Size)
                        {
                            startFont = tmpFont;
                        }
                    }
                    lines = GetWrappedText(text, maxLength, startFont, g);
                    textSize = MeasureStrings(lines, startFont, g);
                }
                // If the block is still too tall, one more point comes off and the text is
                // re-wrapped.
                if (textSize.Height > Height && startFont.Size > 1)
                {
                    startFont = new Font(startFont.Name, startFont.Size - 1, startFont.Style);
                    lines = GetWrappedText(text, maxLength, startFont, g);
                    textSize = MeasureStrings(lines, startFont, g);
                }
            }
            // Lines are spaced evenly: total height divided by line count.
            int heightBetweenLines = (int)(textSize.Height / lines.Length);
            for (int i = 0; i < lines.Length; i++)
            {
                if (TextAlign == ContentAlignment.TopCenter)
                    xOffset = (int)((this.Width - (int)g.MeasureString(lines[i], startFont).Width) / 2f);
                else if (TextAlign == ContentAlignment.TopRight)
                    xOffset = this.Width - (int)g.MeasureString(lines[i], startFont).Width;
                if (ParentIsAlphaControl)
                {
                    // The shade covers the whole block's measured size, starting at the block's
                    // top and this line's x offset.
                    AdvancedGraphics.Tools.ShadeRectangle(g, new Rectangle(offset.X + xOffset, offset.Y, (int)textSize.Width, (int)textSize.Height), BackColor, bgAlphaLevel);
                }
                g.DrawString(lines[i], startFont, textBrush, offset.X + xOffset, offset.Y + (heightBetweenLines * i));
            }
        }

        private SizeF MeasureStrings(string[] text, Font font, Graphics g)
        {
            SizeF size = new SizeF();
            SizeF tmpsize = new SizeF();
            for (int i = 0; i < text.Length; i++)
            {
                tmpsize = g.MeasureString(text[i], font);
                size.Height += tmpsize.Height;
                if (tmpsize.Width > size.Width)
                    size.Width = tmpsize.Width;
            }
            return size;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// For "Hi, you there" this gives "Hi", ",", " you" and " there"; null or empty text gives
        /// an empty array.
        /// </summary>
        private string[] SplitAndKeepDelimiters(string text, List<char> delimiters)
        {
            List<string> list = new List<string>();
            int Start = 0;
            if (!String.IsNullOrEmpty(text))
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (delimiters.Contains(text[i]))
                    {
                        list.Add(text.Substring(Start, i - Start));
                        Start = i;
                    }
                }
                list.Add(text.Substring(Start));
            }
            return list.ToArray();
        }

        #endregion
    }
}
