/*
 * An owner-drawn button that paints a background, an optional icon and centered, word-wrapped text
 * into a Graphics handed to Draw at an offset, picking between alpha-blended AlphaImage layers and
 * plain Image bitmaps by the Enabled and PressedDown state. Alpha layers, when present, win over
 * plain images for the background and for the icon. The mouse handlers drive PressedDown: a press
 * sets it, and a release or a drag off the control clears it and repaints. Under an alpha parent,
 * a release inside the client area raises Click through FireClick. OnResize rescales the plain
 * background bitmaps to the control size, and fuchsia pixels are treated as transparent wherever
 * plain images are drawn.
 */
namespace Intermec.Components.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    public class ImageButton : AlphaControl
    {
        /// <summary>
        /// Text colour used by Draw when the control is disabled; it takes precedence over the
        /// pressed colour.
        /// </summary>
        private static Color _disabledTextColor = Color.FromArgb(0x9f, 0x9f, 0x9f);
        /// <summary>
        /// Icon for the enabled state; assigning it through EnabledIconImage also drops the cached
        /// disabled icon.
        /// </summary>
        private Image _enabledImage;
        /// <summary>
        /// Disabled icon, either assigned directly or filled lazily by the DisabledIconImage
        /// getter; Draw reads the field itself, so a derived value only exists once that getter has
        /// run.
        /// </summary>
        private Image _disabledImage;
        /// <summary>
        /// Plain background bitmaps for the released and pressed states; OnResize replaces them
        /// with copies scaled to the control size.
        /// </summary>
        private Image _button_up;
        private Image _button_down;
        /// <summary>
        /// Text colour for an enabled button that is not pressed.
        /// </summary>
        private static Color _normalTextColor = Color.FromArgb(0x17, 0x17, 0x17);
        /// <summary>
        /// Icon shown while pressed; Draw uses it only when the button is enabled and has no text.
        /// </summary>
        private Image _pressedImage;
        /// <summary>
        /// Text colour while the button is pressed and enabled.
        /// </summary>
        private static Color _selectedTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        /// <summary>
        /// Alpha-blended layers loaded by the SetAlpha methods; when set, Draw uses them in
        /// preference to the plain images for the matching state.
        /// </summary>
        internal AlphaImage _alphaButton;
        internal AlphaImage _alphaSelectedButton;
        internal AlphaImage _alphaIcon;
        internal AlphaImage _alphaSelectedIcon;
        internal AlphaImage _alphaDisabledIcon;
        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Initializes a new instance of the ImageButton class.
        /// </summary>
        public ImageButton()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Icon for the enabled state; setting it repaints and forces the disabled icon to be
        /// re-derived from the new image on next read.
        /// </summary>
        public Image EnabledIconImage
        {
            get
            {
                return this._enabledImage;
            }
            set
            {
                this._enabledImage = value;
                this._disabledImage = null;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Getter fills the cache from CreateDisabledImage on first read, so with no explicit value
        /// it returns the enabled icon itself, or null when there is none.
        /// </summary>
        public Image DisabledIconImage
        {
            get
            {
                if (this._disabledImage == null)
                {
                    this._disabledImage = this.CreateDisabledImage(this.EnabledIconImage);
                }
                return this._disabledImage;
            }
            set
            {
                this._disabledImage = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Setter does not invalidate, so a new pressed icon shows only at the next repaint.
        /// </summary>
        public Image PressedIconImage
        {
            get
            {
                return this._pressedImage;
            }
            set
            {
                this._pressedImage = value;
            }
        }

        /// <summary>
        /// Routes to the enabled or disabled icon by the current Enabled state, so setting it while
        /// disabled replaces only the disabled icon.
        /// </summary>
        public Image IconImage
        {
            get
            {
                if (base.Enabled)
                {
                    return this.EnabledIconImage;
                }
                return this.DisabledIconImage;
            }
            set
            {
                if (base.Enabled)
                {
                    this.EnabledIconImage = value;
                }
                else
                {
                    this.DisabledIconImage = value;
                }
            }
        }

        /// <summary>
        /// Overridden so that changing the text repaints the button.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Setter does not resize or repaint; the bitmap is stretched to the control when drawn and
        /// rescaled on the next resize.
        /// </summary>
        public Image Button_Up
        {
            get
            {
                return this._button_up;
            }
            set
            {
                this._button_up = value;
            }
        }

        public Image Button_Down
        {
            get
            {
                return this._button_down;
            }
            set
            {
                this._button_down = value;
            }
        }

        /// <summary>
        /// Write-only helpers that load the background bitmap from a file path and throw
        /// FileNotFoundException when the file does not exist.
        /// </summary>
        public string Button_Up_ImagePath
        {
            set
            {
                if (System.IO.File.Exists(value))
                {
                    this.Button_Up = new Bitmap(value);
                }
                else
                {
                    throw new System.IO.FileNotFoundException(value + " not found.");
                }
            }
        }

        public string Button_Down_ImagePath
        {
            set
            {
                if (System.IO.File.Exists(value))
                {
                    this.Button_Down = new Bitmap(value);
                }
                else
                {
                    throw new System.IO.FileNotFoundException(value + " not found.");
                }
            }
        }


        /// <summary>
        /// Returns the given image instance unchanged, with no greyed copy, and null for null
        /// input.
        /// </summary>
        private Image CreateDisabledImage(Image enabledImage)
        {
            if (enabledImage == null)
            {
                return null;
            }
            return enabledImage;
        }

        /// <summary>
        /// Copies the image into a Bitmap and returns its top-left pixel; any exception along the
        /// way yields White.
        /// </summary>
        protected Color GetImageCornerColor(Image image)
        {
            try
            {
                Bitmap bitmap = new Bitmap(image);
                return bitmap.GetPixel(0, 0);
            }
            catch
            {
                return Color.White;
            }
        }

        /// <summary>
        /// Draws b scaled into a new nWidth by nHeight bitmap with fuchsia as a colour key, so
        /// fuchsia source pixels are left unpainted; a null b gives null and b itself is not
        /// altered.
        /// </summary>
        private Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
        {
            Bitmap bitmap = new Bitmap(nWidth, nHeight);
            Rectangle destRect = new Rectangle(0, 0, nWidth, nHeight);
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorKey(Color.Fuchsia, Color.Fuchsia);

            if (b != null)
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(b, destRect, 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            else
            {
                bitmap = null;
            }
            return bitmap;
        }

        /// <summary>
        /// Ignored while disabled; otherwise marks the button pressed and repaints before raising
        /// the base MouseDown event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (base.Enabled)
            {
                this.PressedDown = true;
                this.Invalidate();
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Acts only while pressed, so the repeated calls that OnMouseMove makes after the pointer
        /// leaves do nothing after the first. Click is raised here only under an alpha parent and
        /// only when the release point lies in the client area.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.PressedDown)
            {
                this.PressedDown = false;
                this.Invalidate();
                base.OnMouseUp(e);
                if (this.ParentIsAlphaControl && base.ClientRectangle.Contains(new Point(e.X, e.Y)))
                {
                    this.FireClick();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Under an alpha parent the test uses the client area, like the release test. Leaving
            // the button ends the press through OnMouseUp, so the button redraws as released.
            if (this.ParentIsAlphaControl && !base.ClientRectangle.Contains(e.X, e.Y))
            {
                // Synthesized release with zero clicks and zero wheel delta.
                this.OnMouseUp(new MouseEventArgs(e.Button, 0, e.X, e.Y, 0));
            }
            else if (!this.ParentIsAlphaControl)
            {
                // Inclusive bounds: with Width 100, X = 100 still counts as inside and X = 101
                // ends the press.
                if ((((e.X < 0) || (e.X > base.Width)) || (e.Y < 0)) || (e.Y > base.Height))
                {
                    this.OnMouseUp(new MouseEventArgs(e.Button, 0, e.X, e.Y, 0));
                }
            }
        }

        /// <summary>
        /// Raises Click directly; OnMouseUp uses it for alpha parents.
        /// </summary>
        internal void FireClick()
        {
            this.OnClick(new EventArgs());
        }

        /// <summary>
        /// Repaint so the text colour and icon switch to the new enabled state.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.Invalidate();
        }

        /// <summary>
        /// Rescales the plain backgrounds when their size differs from the control: for a 100x40
        /// control, an 80x30 up bitmap is replaced by a 100x40 copy, and the repaint is requested
        /// before the base event runs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if ((this._button_up != null) && (base.Size != this._button_up.Size))
            {
                this._button_up = this.ResizeBitmap((Bitmap)this._button_up, base.Width, base.Height);
            }
            if ((this._button_down != null) && (base.Size != this._button_down.Size))
            {
                this._button_down = this.ResizeBitmap((Bitmap)this._button_down, base.Width, base.Height);
            }
            this.Invalidate();
            base.OnResize(e);
        }

        /// <summary>
        /// Paints at offset so a parent can composite the button into its own surface: first the
        /// background, then the text layout, then the icon, then the text below the icon or
        /// centered.
        /// </summary>
        public override void Draw(Graphics g, Point offset)
        {
            ImageAttributes imageAttr = new ImageAttributes();
            Image iconImage = null;
            Image backgroundImage = null;
            // Empty and null text both count as no text, leaving lines empty so no string is
            // drawn.
            bool bTextExists = (this.Text != null) && (this.Text.Length > 0);
            // Fuchsia is keyed out of every plain image drawn below.
            imageAttr.SetColorKey(Color.Fuchsia, Color.Fuchsia);

            //1. Draw the normal background.
            if (this._alphaButton != null && !this.PressedDown)
            {
                // The alpha background for the current pressed state wins; plain bitmaps are used
                // only when that layer is missing.
                this._alphaButton.Draw(g, offset);
            }
            else if (this._alphaSelectedButton != null && this.PressedDown)
            {
                this._alphaSelectedButton.Draw(g, offset);
            }
            else
            {
                // Pressed state falls back to the up bitmap when there is no down bitmap.
                if (this.PressedDown && (this._button_down != null))
                {
                    backgroundImage = this.Button_Down;
                }
                else if (this._button_up != null)
                {
                    backgroundImage = this.Button_Up;
                }

                if (backgroundImage != null)
                {
                    // The background is stretched over the whole control, whatever its own size.
                    g.DrawImage(backgroundImage, new Rectangle(offset.X, offset.Y, base.Width, base.Height), 0, 0, backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel, imageAttr);
                }
            }

            //2. Now draw the text
            SizeF textsize = g.MeasureString(this.Text, this.Font);// the amount of space the text occupies, including line feeds
            // Height of a single line, kept before textsize.Height is scaled below and used as the
            // step between wrapped lines.
            int textHeight = (int)textsize.Height;// it would be nice if there were a more accurate way to measure text width i.e. no trailing space
            string[] lines = new string[0];// may have line feeds, depends on text size
            int nTop = 0;// initialize vertical position of top of text
            float textYStart = 0;// Whole text chunk + Icon chunk
            int textYIconYOffset = 0;// Initialize the icon Y offset.
            // Horizontal start that centers the unwrapped text; it goes negative when the text is
            // wider than the client area.
            float xTextStart = (this.ClientSize.Width - textsize.Width) / 2f;

            // Wrapping starts once the text is wider than Width - 10, leaving 5 pixels each side:
            // with Width 100, text 95 wide is wrapped to lines under 90.
            if (bTextExists)
            {
                //2. Compute a left margin that centers the text horizontally in the client region, with a small border. 
                //3. Compute a top margin that centers the text as a whole
                if (textsize.Width > base.Width - 10)
                {
                    // extra width, need to wrap
                    lines = this.Wrap(this.Text, base.Width - 10);
                }
                else
                {
                    // a single line of text
                    lines = new string[1];
                    lines[0] = this.Text;
                }

                // with several lines of text we need more vertical height to
                // re-compute the vertical position (top) for having the complete text vertically centered.
                if (lines.Length > 1)
                {
                    // Approximates the block height as one line height times the line count, e.g.
                    // 2 lines of 14 gives 28, used for vertical centering.
                    textsize.Height *= lines.Length;
                }
            }

            Rectangle iconRect = new Rectangle();
            AlphaImage thisAlphaIconImage;
            Point thisPoint;
            Point thisCenteredPoint;

            // Alpha icon precedence: the normal icon when enabled and not pressed, else the
            // selected icon whenever pressed, else the disabled icon when disabled.
            if ((_alphaIcon != null && this.Enabled && !this.PressedDown) || (_alphaSelectedIcon != null && this.PressedDown) || (_alphaDisabledIcon != null && !this.Enabled))
            {
                thisAlphaIconImage = null;

                if (_alphaIcon != null && this.Enabled && !this.PressedDown)
                {
                    thisAlphaIconImage = _alphaIcon;
                }
                else if (_alphaSelectedIcon != null && this.PressedDown)
                {
                    thisAlphaIconImage = _alphaSelectedIcon;
                }
                else if (_alphaDisabledIcon != null && !this.Enabled)
                {
                    thisAlphaIconImage = _alphaDisabledIcon;
                }

                // vertical spacing will be text, image and 2/3 equal space at the top, and
                // 1/3 at bottom.
                if (bTextExists)
                {
                    // One third of the leftover height sits above the icon: Height 80, icon 32,
                    // text 14 gives (80 - 32 - 14) / 3 = 11 with integer division.
                    textYIconYOffset = ((this.Height - thisAlphaIconImage.Height) - textHeight) / 3;
                    thisPoint = new Point(((this.Width - thisAlphaIconImage.Width) / 2), textYIconYOffset);
                    thisAlphaIconImage.Draw(g, new Point((thisPoint.X + offset.X), (thisPoint.Y + offset.Y)));
                    // Recorded so the text can be placed below the icon; it stays empty when there
                    // is no text.
                    iconRect = new Rectangle(thisPoint.X + offset.X, thisPoint.Y + offset.Y, thisAlphaIconImage.Width, thisAlphaIconImage.Height);
                }
                else
                {
                    thisCenteredPoint = new Point(0, 0);
                    // Only center the image if the image size differs from the button (control size).
                    if (base.Size != thisAlphaIconImage.Size)
                    {
                        thisCenteredPoint = new Point((this.Width - thisAlphaIconImage.Width) / 2, (this.Height - thisAlphaIconImage.Height) / 2);
                    }
                    thisAlphaIconImage.Draw(g, new Point((thisCenteredPoint.X + offset.X), (thisCenteredPoint.Y + offset.Y)));
                }
            }
            else
            {
                // Plain icon precedence: the pressed icon only when pressed, enabled and without
                // text, then the enabled icon, then the disabled field.
                if (this.PressedDown && (this._pressedImage != null) && this.Enabled && !bTextExists)
                {
                    iconImage = this._pressedImage;
                }
                else if ((this._enabledImage != null) && this.Enabled)
                {
                    iconImage = this._enabledImage;
                }
                else if (this._disabledImage != null && !this.Enabled)
                {
                    iconImage = this._disabledImage;
                }
                // make sure that we have an icon image to render at all
                if (iconImage != null)
                {
                    // vertical spacing will be text, image and 2/3 equal space at the top, and
                    // 1/3 at bottom.
                    if (bTextExists)
                    {
                        textYIconYOffset = (int)((base.Height - iconImage.Height - textHeight) / 3);
                        // IconImage resolves to the same image as iconImage here, because the
                        // pressed icon is excluded when text exists and a non-null disabled field
                        // is returned by its getter.
                        int xIconStart = (int)((base.Width - IconImage.Width) / 2);
                        iconRect = new Rectangle(xIconStart + offset.X, textYIconYOffset + offset.Y, IconImage.Width, IconImage.Height);

                        g.DrawImage(IconImage, iconRect, 0, 0, IconImage.Width, IconImage.Height, GraphicsUnit.Pixel, imageAttr);
                    }
                    else
                    {
                        thisCenteredPoint = new Point(0, 0);
                        if (base.Size != iconImage.Size)
                        {
                            thisCenteredPoint = new Point((base.Width - iconImage.Width) / 2, (base.Height - iconImage.Height) / 2);
                        }

                        g.DrawImage(iconImage, new Rectangle(thisCenteredPoint.X + offset.X, thisCenteredPoint.Y + offset.Y, iconImage.Width, iconImage.Height), 0, 0, iconImage.Width, iconImage.Height, GraphicsUnit.Pixel, imageAttr);

                    }
                }
                else
                {
                    // No icon at all: the text block is centered vertically, e.g. Height 40 and
                    // block height 14 give a top of 13.
                    textYIconYOffset = (int)((base.Height - textsize.Height) / 2);
                }
            }

            SolidBrush tbrush;

            // Disabled grey wins over the pressed colour, which wins over the normal colour.
            if (!base.Enabled)
            {
                tbrush = new SolidBrush(_disabledTextColor);
            }
            else if (this.PressedDown)
            {
                tbrush = new SolidBrush(_selectedTextColor);
            }
            else
            {
                tbrush = new SolidBrush(_normalTextColor);
            }

            // Do we render two or more lines, or just one?
            if (lines.Length == 1)
            {
                // one line, draw at text start (which is centered).
                if (IconImage != null || iconRect.Height > 0)
                {
                    // Text starts below the icon after two gaps: with a gap of 11 and a 32-pixel
                    // icon it starts at 54, leaving 12 pixels under a 14-pixel line in an 80-pixel
                    // button.
                    textYStart = (textYIconYOffset * 2) + iconRect.Height;
                }
                else
                {
                    textYStart = textYIconYOffset;
                }
                g.DrawString(this.Text, this.Font, tbrush, xTextStart + offset.X, textYStart + offset.Y);
            }
            else
            {
                // more than 1 line, each line is drawn separately.
                for (int tIndex = 0; tIndex < lines.Length; tIndex++)
                {
                    // adjust the horizontal placement of this specific
                    // line of text so that it is centered
                    xTextStart = (base.Width - g.MeasureString(lines[tIndex], this.Font).Width) / 2f;

                    // no icon -> render at vertical middle
                    if (IconImage == null && iconRect.Height == 0)
                    {
                        //vertically center
                        textYIconYOffset = (int)((base.Height - textsize.Height) / 2);
                        textYStart = textYIconYOffset;
                    }
                    else // we have an icon image -> render the text below the image.
                    {
                        //with the image above
                        textYStart = (textYIconYOffset * 2) + iconRect.Height;
                    }

                    // Successive lines step down by the single-line height.
                    g.DrawString(lines[tIndex], this.Font, tbrush, xTextStart + offset.X, textYStart + offset.Y + (textHeight * tIndex));
                }
            }

            // The brush is created on every paint and released here.
            if (tbrush != null)
            {
                tbrush.Dispose();
                tbrush = null;
            }
        }

        /// <summary>
        /// Greedy word wrap: words are appended while the measured line plus the next word and a
        /// trailing space stays strictly under maxLength. A word wider than maxLength on its own
        /// still gets a line of its own and is not split.
        /// </summary>
        private string[] Wrap(string text, int maxLength)
        {
            // Turn line breaks and tabs into spaces and add a space after punctuation.
            text = text.Replace("\n", " ");
            // Spaces added after punctuation allow breaks there; the double spaces this can create
            // become empty words, which are skipped.
            text = text.Replace("\r", " ");
            text = text.Replace(".", ". ");
            text = text.Replace("\t", " ");
            text = text.Replace(",", ", ");
            text = text.Replace(";", "; ");

            // Build an array with words.
            string[] strWords = text.Split(' ');

            // Store the calculated text in this array list.
            System.Collections.ArrayList lines = new System.Collections.ArrayList();

            // Hold one string in tempText. Turn it into a line of text and add to an array.
            string tempText = "";

            Graphics tempGraphics;
            Bitmap tempBitmap = null;
            // Measure text.
            if (_button_up != null)
            {
                // Measuring uses a Graphics from the up bitmap when there is one, otherwise from a
                // 1x1 scratch bitmap; both are released after the loop.
                tempGraphics = Graphics.FromImage(_button_up);
            }
            else
            {
                tempBitmap = new Bitmap(1, 1);
                tempGraphics = Graphics.FromImage(tempBitmap);
            }

            foreach (string strWordToWrap in strWords)
            {
                if (strWordToWrap.Length > 0)// do not allow empty
                {
                    if (tempGraphics.MeasureString((tempText + strWordToWrap + " "), this.Font).Width < maxLength)
                    {
                        // tempText Width is less than maxLength, we should not break this line yet.
                        tempText += strWordToWrap + " ";
                    }
                    else
                    {
                        // tempText Width would exceed maxLength, we should break this line.
                        // Then start a new line of text.
                        if (tempText.Length > 0)
                        {
                            // When the first word is already too wide, tempText is empty, so no
                            // blank line is added before it.
                            lines.Add(tempText.TrimEnd(' '));
                        }
                        tempText = strWordToWrap + " ";
                    }
                }
            }

            tempGraphics.Dispose();
            if (tempBitmap != null)
            {
                tempBitmap.Dispose();
            }

            // Add the rest of the text.
            if (tempText != "")
            {
                // Whatever remains after the last break becomes the final line.
                lines.Add(tempText.TrimEnd(' '));
            }

            // Copy the array list to a string[].
            string[] strBreakIntoLines = new string[lines.Count];
            lines.CopyTo(strBreakIntoLines, 0);

            // Return the string[] so we can iterate, and draw each line with a new y value.
            return strBreakIntoLines;
        }

        /// <summary>
        /// Disposes the plain images and alpha layers and clears their references.
        /// </summary>
        public void DisposeOfImages()
        {
            if (this.EnabledIconImage != null)
            {
                this.EnabledIconImage.Dispose();
                // Assigning null through the property also clears the disabled-icon cache and
                // repaints.
                EnabledIconImage = null;
            }

            if (this.DisabledIconImage != null)
            {
                this.DisabledIconImage.Dispose();
                this.DisabledIconImage = null;
            }

            if (this.Button_Up != null)
            {
                this.Button_Up.Dispose();
                Button_Up = null;
            }

            if (this.Button_Down != null)
            {
                this.Button_Down.Dispose();
                Button_Down = null;
            }

            if (this.PressedIconImage != null)
            {
                this.PressedIconImage.Dispose();
                PressedIconImage = null;
            }

            if (this._alphaButton != null)
            {
                _alphaButton.Dispose();
                _alphaButton = null;
            }

            if (this._alphaDisabledIcon != null)
            {
                _alphaDisabledIcon.Dispose();
                _alphaDisabledIcon = null;
            }

            if (this._alphaIcon != null)
            {
                _alphaIcon.Dispose();
                _alphaIcon = null;
            }

            if (this._alphaSelectedButton != null)
            {
                _alphaSelectedButton.Dispose();
                _alphaSelectedButton = null;
            }

            if (this._alphaSelectedIcon != null)
            {
                _alphaSelectedIcon.Dispose();
                _alphaSelectedIcon = null;
            }
        }

        /// <summary>
        /// Disposes any previous alpha background before loading the new one; null data just
        /// removes the layer. Nothing is invalidated, so the change shows at the next paint, and
        /// the same pattern holds for the other SetAlpha methods.
        /// </summary>
        public void SetAlphaButtonImage(byte[] imgData)
        {
            if (_alphaButton != null)
            {
                _alphaButton.Dispose();
                _alphaButton = null;
            }
            if (imgData != null)
            {
                _alphaButton = new AlphaImage(imgData);
            }
        }

        /// <summary>
        /// Alpha background used while pressed.
        /// </summary>
        public void SetAlphaButtonSelectedImage(byte[] imgData)
        {
            if (_alphaSelectedButton != null)
            {
                _alphaSelectedButton.Dispose();
                _alphaSelectedButton = null;
            }
            if (imgData != null)
            {
                _alphaSelectedButton = new AlphaImage(imgData);
            }
        }

        /// <summary>
        /// Alpha icon used when enabled and not pressed.
        /// </summary>
        public void SetAlphaIconImage(byte[] imgData)
        {
            if (_alphaIcon != null)
            {
                _alphaIcon.Dispose();
                _alphaIcon = null;
            }
            if (imgData != null)
            {
                _alphaIcon = new AlphaImage(imgData);
            }
        }

        /// <summary>
        /// Alpha icon used whenever the button is pressed.
        /// </summary>
        public void SetAlphaSelectedIconImage(byte[] imgData)
        {
            if (_alphaSelectedIcon != null)
            {
                _alphaSelectedIcon.Dispose();
                _alphaSelectedIcon = null;
            }
            if (imgData != null)
            {
                _alphaSelectedIcon = new AlphaImage(imgData);
            }
        }

        /// <summary>
        /// Alpha icon used when disabled and not pressed.
        /// </summary>
        public void SetAlphaDisabledIconImage(byte[] imgData)
        {
            if (_alphaDisabledIcon != null)
            {
                _alphaDisabledIcon.Dispose();
                _alphaDisabledIcon = null;
            }
            if (imgData != null)
            {
                _alphaDisabledIcon = new AlphaImage(imgData);
            }
        }

        /// <summary>
        /// The component container is disposed only when disposing is true, while the alpha layers
        /// are released on both paths; the plain Image fields are left to DisposeOfImages.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (this._alphaButton != null)
            {
                _alphaButton.Dispose();
                _alphaButton = null;
            }
            if (this._alphaDisabledIcon != null)
            {
                _alphaDisabledIcon.Dispose();
                _alphaDisabledIcon = null;
            }
            if (this._alphaIcon != null)
            {
                _alphaIcon.Dispose();
                _alphaIcon = null;
            }
            if (this._alphaSelectedButton != null)
            {
                _alphaSelectedButton.Dispose();
                _alphaSelectedButton = null;
            }
            if (this._alphaSelectedIcon != null)
            {
                _alphaSelectedIcon.Dispose();
                _alphaSelectedIcon = null;
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
