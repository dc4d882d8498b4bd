/*
 * Draws a Label whose Text is a small HTML-like markup, with font, style and link tags, optional
 * emoticons and optional auto-detected http URLs. Each text change reparses Text into a tag tree.
 * OnPaint walks that tree through DrawNode, which resolves a font and color per node and hands
 * leaf text to DrawString and emoticon images to DrawImage. Those drawing methods share a pen
 * position (_nextPoint), a line height and a finish flag for the length of one paint, wrapping
 * lines and either growing the label or stopping when it is full. The rectangles each link covers
 * are recorded during the paint and drive the hand cursor and the LabelLinkClick event, so links
 * respond only after a paint.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.ComponentModel;

using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Utils.TagParser;

namespace Zenmevio.Client.Pc.BizControls
{
    public class HtmlLabel : Label
    {
        private Color _linkColor = Color.Blue;
        /// <summary>
        /// One entry per drawn link. The key is the list of rectangles the link occupied, which
        /// holds more than one rectangle when the link wraps, and the value is its href or detected
        /// URL. Keys compare by reference, so two links with the same URL stay separate. The
        /// dictionary is cleared at each paint and read by the mouse handlers.
        /// </summary>
        private Dictionary<List<RectangleF>, string> _dicLinkRectangleF = new Dictionary<List<RectangleF>, string>();

        private bool _autoResizeHeight;
        //行间距
        private int _spaceDistance;
        private bool _parseEmotion;
        /// <summary>
        /// Pen position shared by every DrawString and DrawImage call during one paint. X advances
        /// along the line, and Y moves down by _lineHight + SpaceDistance at each line break.
        /// </summary>
        private PointF _nextPoint;
        /// <summary>
        /// Taken from Font.Height at each paint and used as the height of every line, whatever
        /// fonts the markup selects.
        /// </summary>
        private int _lineHight;
        /// <summary>
        /// Set once content no longer fits and the label cannot grow, after which later draw calls
        /// in the same paint return at once; each paint resets it.
        /// </summary>
        private bool _drawFinish;
        //对文本进行解析，解析出节点树
        private TagParser parser;

        public HtmlLabel()
        {
            // UserPaint routes all drawing through OnPaint, and ResizeRedraw repaints on resize so
            // that wrapping follows the new width.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.DoubleBuffer ,true);
            this.SetStyle(ControlStyles.FixedHeight | ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.Disposed+=new EventHandler(HtmlLabel_Disposed);
            // Paired with the AutoSize setter below, which discards assignments, so height changes
            // only through AutoResizeHeight.
            base.AutoSize = false;
        }

        private void HtmlLabel_Disposed(object sender, EventArgs e)
        {
        }

        //自动检测URL地址:符合http:// 的才能够自动检测
        private bool _autoDetectUrls;
        [Category("自定义")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("是否自动检测URL地址:符合http:// 的才能够自动检测")]
        public bool AutoDetectUrls
        {
            get { return _autoDetectUrls; }
            set
            {
                _autoDetectUrls = value;
                if (value && regUrl == null)
                {
                    this.regUrl = new Regex(@"\bhttp\:\/\/[^\s]*\b",
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
            }
        }

        [Category("自定义")]
        [DefaultValue(false)]
        [Description("是否自动解析Emotion并且画出")]
        [Browsable(true)]
        public bool ParseEmotion
        {
            get { return _parseEmotion; }
            set { _parseEmotion = value; }
        }

        [Category("自定义")]
        [DefaultValue(0)]
        [Browsable(true)]
        [Description("行间距")]
        public int SpaceDistance
        {
            get { return _spaceDistance; }
            set { _spaceDistance = value; }
        }

        [Category("自定义")]
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("是否自动调整Label的高度 来自动适应文本的内容 主要使用在Dock情况下的LayOut")]
        public bool AutoResizeHeight
        {
            get { return _autoResizeHeight; }
            set { _autoResizeHeight = value; }
        }

        [Category("自定义")]
        [Browsable(true)]
        [Description("Html里链接的颜色")]
        public Color LinkColor
        {
            get { return _linkColor; }
            set
            {
                _linkColor = value;
            }
        }

        System.EventHandler<LabelLinkClickEventArgs> _labelLinkClick;
        /// <summary>
        /// This override only adds designer attributes. Assignment still goes through base.Text,
        /// which raises OnTextChanged and reparses the markup.
        /// </summary>
        [Category("自定义")]
        [Browsable(true)]
        [Description("Label的Html内容")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        
        public event EventHandler<LabelLinkClickEventArgs> LabelLinkClick
        {
            add
            {
                this._labelLinkClick += value;
            }
            remove
            {
                this._labelLinkClick -= value;
            }
        }

        /// <summary>
        /// Width that pieces of text and images are wrapped against, measured from the padded
        /// ClientRectangle below.
        /// </summary>
        internal int LineWidth
        {
            get { return this.ClientRectangle.Width - Padding.Left - Padding.Right; }
        }

        [Browsable(false)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set
            {
            }
        }

        /// <summary>
        /// Hides the base property with the area inside Padding. Padding.All is 0 only when all
        /// four sides are 0 and is -1 when they differ, so any nonzero side takes the else branch.
        /// </summary>
        public new Rectangle ClientRectangle
        {
            get
            {
                if (Padding.All == 0)
                {
                    return base.ClientRectangle;
                }
                else
                {
                    return new Rectangle(base.ClientRectangle.Left + Padding.Left, base.ClientRectangle.Top + Padding.Top, base.ClientRectangle.Width - Padding.Left - Padding.Right, base.ClientRectangle.Height - Padding.Top - Padding.Bottom);
                }
            }
        }

        private bool _showBackgroundImage;

        public bool ShowBackgroundImage
        {
            get { return _showBackgroundImage; }
            set { _showBackgroundImage = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // OnPaint reads parser.Nodes whenever Text is non-empty, so it depends on this reparse
            // having run after every change.
            parser = TagParser.Create(this.Text, true);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (ShowBackgroundImage && IMToolstrip.Style.BackgroundImage != null)
            {
                // The shared IMToolstrip background is drawn into the clip rectangle after
                // shifting it up 1 pixel and widening it by 10 pixels on each side.
                Rectangle rect = e.ClipRectangle;
                rect.Offset(0,-1);
                rect.Inflate(10, 0);
                e.Graphics.DrawImage(IMToolstrip.Style.BackgroundImage, rect);
            }
            // Link rectangles and the finish flag start fresh on every paint, so hit-testing
            // always reflects the most recent layout.
            _lineHight = this.Font.Height;
            _dicLinkRectangleF.Clear();
            _drawFinish = false;
            if (string.IsNullOrEmpty(Text))
            {
                base.OnPaint(e);
            }
            else
            {
                // Layout starts at the top-left of the padded area, one SpaceDistance down.
                _nextPoint = new PointF(ClientRectangle.Left, ClientRectangle.Top + SpaceDistance);
                for (int i = 0; i < parser.Nodes.Count; i++)
                {
                    // Each top-level node starts from the control's Font and ForeColor. DrawNode
                    // may replace these locals through ref without affecting the next node.
                    Font font=this.Font;
                    Color color=this.ForeColor;
                    DrawNode(e.Graphics, parser.Nodes[i], ref font, ref  color);
                }
            }
            if (AutoResizeHeight)
            {
                // Shrinks the label to its content. For example, if the last line starts at Y 40
                // with line height 15 and spacing 2, the height becomes 57 when that is below the
                // client height. Growth happens during drawing instead.
                if ((_nextPoint.Y + _lineHight + SpaceDistance) < ClientRectangle.Height)
                {
                    this.Height = Convert.ToInt32(_nextPoint.Y) + _lineHight + SpaceDistance;
                }
            }
        }
        
        /// <summary>
        /// Resolves the font and color for node, then draws a link, recurses into the children, or
        /// draws leaf text and emoticons. Font and color are passed by ref, but each child gets its
        /// own copies, so a font tag in one child does not leak into its siblings.
        /// </summary>
        private void DrawNode(Graphics gp, TagNode node, ref Font font, ref Color color)
        {
            // The style starts from the inherited font, so flags accumulate down the tree: a bold
            // tag inside an italic tag yields Bold | Italic.
            FontStyle style = font.Style;
            bool isFontStyle = ParserFontStyle(node, ref style);
            if (node is FontElement)
            {
                // A font tag replaces face, size and color but keeps the accumulated style flags.
                font = new Font((node as FontElement).Face, (node as FontElement).Size
                    , style);
                color = (node as FontElement).Color;
            }
            else if (isFontStyle)
            {
                if (font.Style != style)
                {
                    // A new Font is built only when the tag adds a flag the inherited font lacks.
                    font = new Font(font.FontFamily, font.Size, style);
                }
            }
            else
            {
                // Plain nodes reset to the nearest enclosing font tag, or the control defaults,
                // keeping bold or italic set by an outer style tag.
                FontElement ancestor = node.GetAncestor("font") as FontElement;
                if (ancestor != null)
                {
                    font = new Font(ancestor.Face, ancestor.Size, style);
                    color = ancestor.Color;
                }
                else
                {
                    font = new Font(this.Font, style);
                    color = this.ForeColor;
                }
                
            }

            if (node is HyperlinkElement)
            {
                // A link draws only its own Text, in the underlined link font and LinkColor. It
                // ignores the inherited color and any child nodes, and it stores the rectangles it
                // covers together with its href.
                List<RectangleF> rects = new List<RectangleF>();
                Font linkFont = GetLinkFont(font);
                DrawString(gp, (node as HyperlinkElement).Text, linkFont, _linkColor, rects);
                _dicLinkRectangleF.Add(rects, (node as HyperlinkElement).Href);
                return;
            }
            else if (node.HasChild)
            {
                for (TagNode child = node.FirstChild; child != null; child = child.Next)
                {
                    Font childFont = font;
                    Color childColor = color;
                    DrawNode(gp, child, ref childFont, ref childColor);
                }
            }
            else
            {
                // Once the label is full, the remaining leaves are skipped.
                if (_drawFinish)
                {
                    return;
                }
                if (!this.ParseEmotion)
                {
                    DrawString(gp, node.Text, font, color);
                    return;
                }
                //解析Emotion
                List<object> objectList = WelreTia.EmoticonParser.ParseString(null, node.Text);
                foreach (object obj in objectList)
                {
                    if (obj is Emoticon)
                    {
                        Emoticon emoticon = (Emoticon)obj;
                        DrawImage(gp, emoticon.PreviewImage);
                    }
                    else
                    {
                        string text = string.Empty;
                        if (obj is URLObject)
                        {
                            text = ((URLObject)obj).UrlString;
                        }
                        else
                        {
                            text = (string)obj;
                        }
                        DrawString(gp, text, font, color);
                    }
                }
            }
        }

        /// <summary>
        /// Adds Underline to the current style, so a bold link stays bold.
        /// </summary>
        private static Font GetLinkFont(Font font)
        {
            FontStyle fStyle = font.Style;
            fStyle |= FontStyle.Underline;
            return new Font(font, fStyle);
        }

        /// <summary>
        /// ORs the flag of every style tag type the node matches into style and reports whether any
        /// matched. DrawNode uses that result to derive a font from the current one.
        /// </summary>
        private static bool ParserFontStyle(TagNode node, ref FontStyle style)
        {
            bool result = false;
            if (node is BoldElement)
            {
                style = style | FontStyle.Bold;
                result = true;
            }
            if (node is ItalicElement)
            {
                style = style | FontStyle.Italic;
                result = true;
            }
            if (node is UnderlineElement)
            {
                style = style | FontStyle.Underline;
                result = true;
            }
            if (node is StrikeElement)
            {
                style = style | FontStyle.Strikeout;
                result = true;
            }
            return result;
        }

        
        private void DrawString(Graphics gp, string content, Font font, Color color)
        {
            if (!AutoDetectUrls)
            {
                this.DrawString(gp, content, font, color, null);
                return;
            }
            MatchCollection mc = regUrl.Matches(content);
            if (mc.Count == 0)
            {
                this.DrawString(gp, content, font, color, null);
                return;
            }
            int index = 0;
            for (int i = 0; i < mc.Count; i++)
            {
                Match match = mc[i];
                if (match.Index != index)
                {
                    this.DrawString(gp, content.Substring(index, match.Index - index), font, color, null);
                }
                List<RectangleF> rects = new List<RectangleF>();
                Font linkFont = GetLinkFont(font);
                this.DrawString(gp, match.Value, linkFont, _linkColor, rects);
                //将此RectangleF记下 方便以后进行鼠标事件触发
                _dicLinkRectangleF.Add(rects, match.Value);
                index = match.Index + match.Length;
                if (i == mc.Count - 1 && index != content.Length)
                {
                    this.DrawString(gp, content.Substring(index, content.Length - index), font, color, null);
                }
            }
        }

        private Regex regUrl;

        /// <summary>
        /// Draws content at the pen and appends the covered rectangles to rects when rects is
        /// non-null. Newlines are handled first by splitting and recursing. Otherwise the text
        /// either fits on the current line or is cut into the prefix that fits, with the rest
        /// recursing from the next line.
        /// </summary>
        private void DrawString(Graphics gp, string content, Font font, Color color, List<RectangleF> rects)
        {
            if (_drawFinish)
            {
                return;
            }
            // Only the first newline is handled per call and the remainder recurses, so
            // consecutive newlines each move the pen down one line.
            int index = content.IndexOf(Environment.NewLine);
            if (index > -1)
            {
                String beforeBreak = content.Substring(0, index);
                String remainder = content.Substring(index + Environment.NewLine.Length);
                if (!string.IsNullOrEmpty(beforeBreak))
                {
                    this.DrawString(gp, beforeBreak, font, color, rects);
                }
                //产生一个Enter
                _nextPoint = new PointF(ClientRectangle.Left, _nextPoint.Y + _lineHight + SpaceDistance);
                // Grows if AutoResizeHeight allows, else stops once the next line would not fit
                // completely inside the client height.
                if ((_nextPoint.Y + _lineHight + SpaceDistance) > ClientRectangle.Height)
                {
                    // Growth is allowed only while the new height stays below MaximumSize.Height.
                    // With the default zero-height MaximumSize this test never passes, so the
                    // label stops instead.
                    if (AutoResizeHeight && this.Height + _lineHight + SpaceDistance < this.MaximumSize.Height)
                    {
                        this.Height += _lineHight + SpaceDistance;
                    }
                    else
                    {
                        _drawFinish = true;
                    }
                }
                if (!string.IsNullOrEmpty(remainder))
                {
                    this.DrawString(gp, remainder, font, color, rects);
                }
                return;
            }

            // This GDI+ format is used only by the wrapped and truncated paths below. UseMnemonic
            // decides whether & marks a hotkey prefix here and in the TextRenderer flags.
            StringFormat format = (StringFormat)StringFormat.GenericDefault.Clone();
            format.HotkeyPrefix = UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
            TextFormatFlags textFlags = UseMnemonic ? TextFormatFlags.NoPadding : TextFormatFlags.NoPrefix;
            // Measured with TextRenderer, while RectangleContainString measures with
            // Graphics.MeasureString, so the two widths can differ for the same text.
            Size textSize = TextRenderer.MeasureText(gp, content, font, Size.Empty, textFlags);
            //宽度还足够
            if (textSize.Width + _nextPoint.X + 1 < LineWidth)
            {
                // Reached only when width + X + 1 < LineWidth. With X at 90 and LineWidth at 100,
                // a 10-pixel piece therefore goes to the wrapping path.
                if (rects != null)
                {
                    rects.Add(new RectangleF(_nextPoint, textSize));
                }
                using (Brush brush = new SolidBrush(color))
                {
                    Rectangle rect = new Rectangle(Point.Ceiling(_nextPoint), textSize);
                    TextRenderer.DrawText(gp, content, font, rect, color, textFlags);
                }
                // Advances the pen by the measured width so that the next piece continues on the
                // same line.
                _nextPoint.X += (float)textSize.Width;
                return;
            }

            // Spans from the pen to the end of the line at one line height. It serves both as the
            // fitting area and as this line's link hit area.
            RectangleF rec = new RectangleF(_nextPoint.X, _nextPoint.Y, LineWidth - _nextPoint.X, _lineHight);
            // Longest prefix of content that fits rec.Width, or empty if even the first character
            // is too wide.
            string restContent = RectangleContainString(gp, rec, content, font);
            if (rects != null)
            {
                rects.Add(rec);
            }
            //（当前的___为最后一行的开始）
            //____(*)
            //______
            if (_nextPoint.Y + _lineHight * 2 + SpaceDistance > ClientRectangle.Height)
            {
                // Reached when the following line would end past the client height. For example, Y
                // 20 with line height 15 and spacing 2 gives 52, which exceeds a height of 50. The
                // label then grows by one line under the same MaximumSize rule as for newlines, or
                // else this becomes the last line.
                bool heightIncreased = false;
                if (AutoResizeHeight)
                {
                    if (this.Height + _lineHight + SpaceDistance < this.MaximumSize.Height)
                    {
                        this.Height += _lineHight + SpaceDistance;
                        heightIncreased = true;
                    }
                }
                if (!heightIncreased)
                {
                    if (AutoEllipsis)
                    {
                        // On the last line, all remaining content is drawn clipped to rec, with an
                        // ellipsis at the cut when AutoEllipsis is on, and drawing stops.
                        format.Trimming = StringTrimming.EllipsisCharacter;
                    }
                    using (Brush brush = new SolidBrush(color))
                    {
                        gp.DrawString(content, font, brush, rec, format);
                    }
                    _drawFinish = true;
                    return;
                }
            }
            using (Brush brush = new SolidBrush(color))
            {
                // Draws the prefix that fits, moves the pen to the start of the next line and
                // recurses on the rest of content.
                gp.DrawString(restContent, font, brush, _nextPoint, format);
            }
            _nextPoint = new PointF(ClientRectangle.Left, _nextPoint.Y + _lineHight + SpaceDistance);
            this.DrawString(gp, content.Substring(restContent.Length, content.Length - restContent.Length), font, color, rects);
        }

        /// <summary>
        /// Draws an emoticon inline, scaled to line height plus SpaceDistance with its aspect ratio
        /// kept: a 20x20 image with line height 15 and spacing 2 becomes 17x17. It wraps first if
        /// it would reach LineWidth and leaves a 1-pixel gap before the image.
        /// </summary>
        private void DrawImage(Graphics gp, Image image)
        {
            int height = _lineHight;
            int width = Convert.ToInt32(image.Width * ((float)(height + SpaceDistance) / image.Height));
            //胖点操作 确保占满剩余的宽度
            if (width + _nextPoint.X + 1 > LineWidth)
            {
                _nextPoint = new PointF(ClientRectangle.Left, _nextPoint.Y + _lineHight + SpaceDistance);
            }
            _nextPoint.X += 1;
            Rectangle imageRectangle = new Rectangle(Convert.ToInt32(_nextPoint.X), Convert.ToInt32(_nextPoint.Y), width, height + SpaceDistance);
            gp.DrawImage(image, imageRectangle);
            _nextPoint.X += width;
        }

        /// <summary>
        /// Measures ever longer prefixes until one exceeds rec.Width and returns the prefix one
        /// character shorter; content that fits outright is returned whole. When i is 1, i - 1 is
        /// 0, so the result is empty rather than the first character.
        /// </summary>
        private string RectangleContainString(Graphics gp, RectangleF rec, string content, Font font)
        {
            if (gp.MeasureString(content, font).Width <= rec.Width)
            {
                return content;
            }
            for (int i = 1; i <= content.Length; i++)
            {
                if (gp.MeasureString(content.Substring(0, i), font).Width > rec.Width)
                {
                    return content.Substring(0, i - 1 >= 0 ? i - 1 : i);
                }
            }
            return content;
        }

        /// <summary>
        /// Shows the hand cursor over any link rectangle from the last paint. OnMouseClick relies
        /// on this cursor to tell that a click landed on a link.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            lock (_dicLinkRectangleF)
            {
                foreach (List<RectangleF> li in _dicLinkRectangleF.Keys)
                {
                    foreach (RectangleF rect in li)
                    {
                        if (rect.Contains(e.Location))
                        {
                            Cursor = Cursors.Hand;
                            return;
                        }
                    }
                }
            }
            Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // With no subscribers, clicks are not hit-tested at all.
            if (this._labelLinkClick == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Left && Cursor == Cursors.Hand)
            {
                lock (_dicLinkRectangleF)
                {
                    foreach (List<RectangleF> li in _dicLinkRectangleF.Keys)
                    {
                        foreach (RectangleF rect in li)
                        {
                            if (rect.Contains(e.Location))
                            {
                                // Raises the event with the href or URL stored for the first link
                                // whose rectangles contain the point.
                                _labelLinkClick(this, new LabelLinkClickEventArgs(_dicLinkRectangleF[li]));
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Carries a markup link's href, or the matched text of an auto-detected URL, to LabelLinkClick
    /// subscribers.
    /// </summary>
    public class LabelLinkClickEventArgs : EventArgs
    {
        private string _url;

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        

        public LabelLinkClickEventArgs(string url)
        {
            _url = url;
        }
    }
}
