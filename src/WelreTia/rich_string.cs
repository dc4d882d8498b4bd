/*
 * Keeps one line of chat-style text as a list of runs (strings, rich_string_link objects and
 * emoticon images) and draws or measures those runs with GDI+. Setting plane_text rebuilds the
 * list: a leading user-name part and the rest are each split by EmoticonParser, the rest can also
 * go through LinkParser, and a trailing share-content message can be kept whole. The single-line
 * Draw overloads lay runs left to right and end with an ellipsis mark when space runs out, and
 * they can record a preferred size as they go; MeasureText computes that size without drawing.
 * DrawMultiLineMode wraps runs into 18-pixel rows and MeasureMultiLineMode predicts those rows.
 * The two mouse tests read link rectangles that only a draw call sets, so a draw must run before
 * them.
 */
namespace WelreTia
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Text ;
  using System.Windows.Forms;

  /// <summary>
  /// UserName and support_link re-run the parse by emptying m_text and assigning the old text back;
  /// support_hardcodeUnParseSomeString only takes effect at the next change of text.
  /// </summary>
  public class rich_string
  {
    /// <summary>
    /// Every image run is drawn at this width and height. It is also the smallest suspension width,
    /// the one GetUspensionMinMax returns for fonts up to 9 points.
    /// </summary>
    public const int EmoticonSize = 16;
    private string m_text = string.Empty;
    private string _strUserName = string.Empty;
    /// <summary>
    /// Runs in display order. first holds a string, a link object or an Image, and second holds a
    /// size that starts empty and is assigned by the measuring passes.
    /// </summary>
    private List<std.pair<object, SizeF>> m_richtext = new List<std.pair<object, SizeF> >();
    /// <summary>
    /// Set whenever the text changes. The short Draw overloads pass it as calcMode, so the first
    /// draw after a change rebuilds _szPrefered, and then they clear it.
    /// </summary>
    private bool _toCalc = false;
    /// <summary>
    /// Summed size of all runs from MeasureText or from a calcMode draw. A change of text resets it
    /// to empty.
    /// </summary>
    private SizeF _szPrefered = SizeF.Empty;
    private bool _linkSupport = false;
    /// <summary>
    /// When set, the parse keeps a trailing share-content message out of emoticon and link parsing
    /// and appends it as one plain string run.
    /// </summary>
    private bool _hardcodeUnParseSomeString = false;
    /// <summary>
    /// Read only by the DrawMultiLineMode overload without a StringFormat argument, where it picks
    /// HotkeyPrefix.Show or None.
    /// </summary>
    private bool _multiDrawHotkeyprefix = false;
    private float _fPrefered = 0.0f;

    public bool MultiDrawHotkeyprefix
    {
      set{_multiDrawHotkeyprefix = value;}
    }
    public string UserName
    {
      // Write-only. m_text is emptied before the old text is assigned back, because the plane_text
      // setter returns early when the text is unchanged and would skip the new user-name split.
      set
      {
        _strUserName = value;
        string strCopy = m_text;
        this.m_text = string.Empty;
        this.plane_text = strCopy;
      }
    }
    public string plane_text
    {
      get
      {
        return this.m_text;
      }
      set
      {
        // Same text keeps the current runs and the cached preferred size, and _toCalc is not
        // raised.
        if (this.m_text == value)
        {
          return;
        }

        // A new text discards the runs and the cached size, and it flags the next short Draw call
        // to measure again.
        _szPrefered = SizeF.Empty;
        _toCalc = true;
        m_text = value;
        m_richtext.Clear();

        string strSender, strSuffix;

        // The sender part exists only when the text begins with the user name, using a
        // culture-sensitive IndexOf. For example, with UserName "Ann" and text "Ann: hi",
        // strSender is "Ann" and strSuffix is ": hi"; otherwise the whole text is the suffix.
        if (_strUserName.Length > 0 && m_text.IndexOf(_strUserName) == 0)
        {
          strSender = m_text.Substring(0,  _strUserName.Length);
          strSuffix = m_text.Substring( _strUserName.Length);
        }
        else
        {
          strSender = string.Empty;
          strSuffix = m_text;
        }

        // The sender part is parsed without the link flag. Emoticons become their PreviewImage,
        // URLObjects become their UrlString, and any other object is stored as it is.
        List<object> senderObj = EmoticonParser.ParseString(null, strSender); 
        foreach (object o in senderObj)
        {
          if (o is Zenmevio.Client.Resource.Emoticon)
          {
            m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(((Zenmevio.Client.Resource.Emoticon)o).PreviewImage, SizeF.Empty));
          }
          else if (o is URLObject)
          {
            m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(((URLObject)o).UrlString, SizeF.Empty));
          }
          else
          {
            m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(o , SizeF.Empty));
          }
        }

        // By default the whole suffix is parsed and no part is held back.
        string strPartNotParse = strSuffix;
        string strLinkPart = string.Empty;

        if (support_hardcodeUnParseSomeString)
        {
          // Builds the share-content template with both placeholders removed, then splits it into
          // every character but the last (Part1) and the last character (Part2). This needs the
          // stripped template to be at least one character long, or Substring gets a length of -1
          // and throws.
          string strFileShareContent = Zenmevio.Client.Resource.StringTable.Conversation.MsgReceiveShareContent.Replace("{0}", "");
          strFileShareContent = strFileShareContent.Replace("{1}", "");
          string strFileShareContentPart1 = strFileShareContent.Substring(0, strFileShareContent.Length - 1);
          string strFileShareContentPart2 = strFileShareContent.Substring(strFileShareContent.Length - 1);

          // The last Part1 in the suffix marks where a share message would start. The split
          // happens only if the last Part2 in the suffix is its final character. The text before
          // Part1 is then parsed, and everything from Part1 on is held in strLinkPart.
          int nFileLastPart1Index = strSuffix.LastIndexOf(strFileShareContentPart1);
          int nFileLastPart2Index = -1;

          if (-1 != nFileLastPart1Index)
          {
            nFileLastPart2Index = strSuffix.LastIndexOf(strFileShareContentPart2);

            if ( nFileLastPart2Index == (strSuffix.Length - 1))//once not last of string, this is not it...
            {
              strPartNotParse = strSuffix.Substring(0, nFileLastPart1Index);
              strLinkPart = strSuffix.Substring(nFileLastPart1Index);
            }
          }
        }

        // The remaining text is parsed with the link flag. Emoticons become images. URL objects
        // and plain strings become strings, which LinkParser splits further when links are on; its
        // pieces are appended in the order returned.
        List<object> emoticonObjs = EmoticonParser.ParseString(null, strPartNotParse, this.support_link);
        foreach (object o in emoticonObjs)
        {
          if (o is Zenmevio.Client.Resource.Emoticon)
          {
            m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(((Zenmevio.Client.Resource.Emoticon)o).PreviewImage , SizeF.Empty));
          }
          else
          {
            string strSuffixPart = string.Empty;
            if (o is URLObject)
            {
              strSuffixPart = ((URLObject)o).UrlString;
            }
            else
            {
              strSuffixPart = o as string;
            }

            if (this.support_link)
            {
              List<object> objs = LinkParser.ParseString(strSuffixPart);
              foreach (object objpart in objs)
              {
                m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(objpart, SizeF.Empty));
              }
            }
            else
            {
              m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(strSuffixPart, SizeF.Empty));
            }
          }
        }

        // Appended after every parsed run and left unparsed, so emoticon codes or addresses inside
        // it stay as text.
        if (strLinkPart.Length > 0)
        {
          m_richtext.Insert(m_richtext.Count, new std.pair<object, SizeF>(strLinkPart, SizeF.Empty));
        }
      }
    }

    public bool support_hardcodeUnParseSomeString
    {
      get
      {
        return _hardcodeUnParseSomeString;
      }
      // Does not re-parse. The held-back share part changes only when plane_text is next assigned
      // a different value.
      set
      {
        _hardcodeUnParseSomeString = value;
      }
    }
    public bool support_link
    {
      get
      {
        return _linkSupport;
      }
      set
      {
        // Re-parses straight away, using the same empty-then-restore step as UserName, so strings
        // are split or merged by LinkParser to match the new flag.
        _linkSupport = value;
        string strCopy = m_text;
        this.m_text = string.Empty;
        this.plane_text = strCopy;
      }
    }

    public List<std.pair<object, SizeF> > rich_text
    {
      get
      {
        // Returns the list itself, so callers that change it change what every draw and measure
        // method sees.
        return this.m_richtext;
      }
    }

    public SizeF PreferedSize
    {
      get
      {
        return _szPrefered;
      }
    }

    public int PreferedWidth
    {
      get
      {
        // Rounds up, so a preferred width of 40.2 gives 41.
        return (int)Math.Ceiling( _szPrefered.Width);
      }
    }

    public rich_string()
    {
    }
    public rich_string(string strPlaneText)
    {
      this.plane_text = strPlaneText;
    }
    /// <summary>
    /// The link flag is set on the field before the text, so the first parse already uses it and no
    /// second parse happens. An empty strPlaneText equals the initial m_text, so the setter returns
    /// and the list stays empty.
    /// </summary>
    public rich_string(string strPlaneText, bool bSupportLink)
    {
      this._linkSupport = bSupportLink;
      this.plane_text = strPlaneText;
    }
    public void clear()
    {
      // Empties the runs but keeps m_text, so assigning the same text afterwards does not rebuild
      // them, because the setter sees no change.
      this.m_richtext.Clear();
    }
    public void Draw(Graphics g, Font font, Color foreColor, RectangleF rc)
    {
      Draw(g, font, foreColor, rc, null);
    }
    public void Draw(Graphics g, Font font, Color foreColor, RectangleF rc, StringFormat fmt)
    {
      // Starts the caller-less offset at 0 and uses _toCalc as calcMode, so only the first draw
      // after a text change measures.
      int nOffset = 0;
      Draw(g, font, foreColor, rc, fmt, ref nOffset, _toCalc);
      _toCalc = false;
    }
    public void Draw(Graphics g, Font font, Color foreColor, RectangleF rc, StringFormat fmt, ref int offset)
    {
      Draw(g, font, foreColor, rc, fmt, ref offset, _toCalc);
      _toCalc = false;
    }

    /// <summary>
    /// Chooses the widths used for the trailing ellipsis mark from the font size. Bands up to 14
    /// points come from a table; larger sizes use floor(size+30) and floor(size+12). For 10.5
    /// points this gives max 36 and min 20; for 16 points it gives 46 and 28. Bold adds 1 to each.
    /// nMinSize is never below EmoticonSize.
    /// </summary>
    protected void GetUspensionMinMax(Font font, ref int nMinSize, ref int nMaxSize)
    {
        float fSize = font.Size;
        nMaxSize = (int)Math.Floor(fSize + 30);
        if (fSize <= 9) nMaxSize = 28;
        else if (fSize <= 10 && fSize > 9) nMaxSize = 34;
        else if (fSize <= 11 && fSize > 10) nMaxSize = 36;
        else if (fSize <= 12 && fSize > 11) nMaxSize = 38;
        else if (fSize <= 13 && fSize > 12) nMaxSize = 41;
        else if (fSize <= 14 && fSize > 13) nMaxSize = 44;

        nMinSize = (int)Math.Floor(fSize + 12);
        if (fSize <= 9) nMinSize = EmoticonSize;
        else if (fSize <= 10 && fSize > 9) nMinSize = 19;
        else if (fSize <= 11 && fSize > 10) nMinSize = 20;
        else if (fSize <= 12 && fSize > 11) nMinSize = 22;
        else if (fSize <= 13 && fSize > 12) nMinSize = 24;
        else if (fSize <= 14 && fSize > 13) nMinSize = 25;

        if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
        {
          nMaxSize = nMaxSize + 1;
          nMinSize = nMinSize + 1;
        }
    }

    /// <summary>
    /// Draws runs on one line from rc.Left and writes the final x, capped at rc.Right, to offset.
    /// Text that runs short of space is either trimmed by the format's ellipsis or replaced by a
    /// suspension mark drawn after the loop. With calcMode set it also rebuilds _szPrefered, and it
    /// keeps measuring runs that are past the right edge without drawing them.
    /// </summary>
    public void Draw(Graphics g, Font font, Color foreColor, RectangleF rc, StringFormat fmt, ref int offset, bool calcMode)
    {
      // boldFont draws the short "..." mark; fUrl and the white and purple brushes style link
      // runs.
      using (Font boldFont = new Font("Times New Roman", font.Size, font.Style|FontStyle.Bold))
      using (Font fUrl = new Font(font, font.Style | FontStyle.Underline))
      using (Brush bwhite = new SolidBrush(Color.White))
      using (Brush bpurple = new SolidBrush(Color.Purple))
      {
        float fRight = rc.Right;
        float fTop = rc.Top;
        float fTopDraw = fTop;
        // Moves text down 1 pixel only for font sizes strictly between 9 and 11.
        if (font.Size > 9 && font.Size < 11)
        {
          fTopDraw += 1;
        }
        float fBottom = rc.Bottom;
        float xOff = (int)rc.Left;
        // Stays true while runs may still be drawn. It turns false once output has stopped, and in
        // calcMode later runs are then only measured.
        bool bStop = true;

        RectangleF rcCopy = rc;
        bool bDisposeFmt = false;
        // A format made here is single-line, vertically centred and ellipsis-trimmed. It is
        // disposed at the end only because it was created here; a caller's format is left
        // undisposed.
        if (null == fmt)
        {
          fmt = new StringFormat();
          fmt.Alignment = StringAlignment.Near;
          fmt.LineAlignment = StringAlignment.Center;
          fmt.FormatFlags |= StringFormatFlags.NoWrap;
          fmt.Trimming = StringTrimming.EllipsisCharacter;
          bDisposeFmt = true;
        }
        int nMinSize = 0, nMaxSize = 0;
        GetUspensionMinMax(font, ref nMinSize, ref nMaxSize);

        // Returns early, before offset is written or _szPrefered is reset, when the rectangle is
        // too narrow for the first run: text longer than one character needs nMinSize, and an
        // image needs 16. Because nMinSize is at least 16, the image test comes down to rc.Width <
        // 16.
        if (this.rich_text.Count >= 1)
        {
          std.pair<object, SizeF> firstText = this.rich_text[0];
          if (firstText.first is string || firstText.first is rich_string_link)
          {
            string strUrl = string.Empty;
            if (firstText.first is string)
            {
              strUrl = (string)firstText.first;
            }
            else
            {
              strUrl = ((rich_string_link)firstText.first).URL;
            }

            if (strUrl.Length > 1 && rc.Width < nMinSize)
            {
              //make sure empty area over some size, otherwise, url draw nothing...
              return;
            }
          }
          else 
          {
            //emoticon size...
            if(rc.Width < EmoticonSize && rc.Width < nMinSize)
            {
              return;
            }
          }
        }

        // bedraw_suspension asks for the ellipsis mark after the loop, and fxOffSuspension is the
        // x where it begins.
        bool bedraw_suspension = false;
        float fxOffSuspension = fRight;
        if (calcMode)
        {
          _szPrefered = (SizeF)Size.Empty;
        }

        using (Brush bForeColor = new SolidBrush(foreColor))
        {
          int nCount = this.rich_text.Count;
          for (int i = 0; i < nCount; ++i)
          {
            std.pair<object, SizeF> cur_obj = this.rich_text[i];
            // xStart always equals fRight; the image rules below use it as the right edge.
            float xStart = fRight;
            // Once x reaches the right edge, a plain draw stops. A calcMode draw goes on so that
            // later runs still add to _szPrefered.
            if (xOff >= fRight)
            {
              if (calcMode == false)
              {
                break;
              }
              else
              {
                bStop = false;
              }
            }
            SizeF szText = SizeF.Empty;
            if (cur_obj.first is string || cur_obj.first is rich_string_link)
            {
              string strToDraw = string.Empty;
              if (cur_obj.first is string)
              {
                strToDraw = (string)cur_obj.first;
              }
              else
              {
                strToDraw = ((rich_string_link)cur_obj.first).URL;
              }
              // Measured as one line with unbounded width, so szText.Width is the run's full
              // natural width.
              szText = g.MeasureString(strToDraw, font, int.MaxValue, fmt);

              SizeF szRemain = new SizeF(fRight - xOff, 16);
              // The run fits in the space left on the line.
              if (szText.Width <= szRemain.Width)
              {
                // The run fits but leaves under 16 pixels, and it is neither the only run nor the
                // last. At 9 points (nMaxSize 28), with 50 pixels left, a 20-pixel run is replaced
                // by the suspension mark at xOff, and a 40-pixel run is drawn with padding so that
                // the format trims it with an ellipsis.
                if (szRemain.Width < szText.Width + 16
                  && 1 != nCount
                  && i != nCount - 1 )
                {
                  if (szText.Width < nMaxSize)
                  {
                    bedraw_suspension = true;
                    fxOffSuspension = xOff;
                    bStop = false;
                    break;
                  }

                  // For a link, the clickable rectangle here covers the whole rest of the line,
                  // not only the text.
                  RectangleF rcDrawEndPart = RectangleF.FromLTRB(xOff, fTopDraw, fRight, fBottom);
                  strToDraw += "...                           ...";
                  if (false == _linkSupport || cur_obj.first is string)
                  {
                    g.DrawString(strToDraw, font, bForeColor, rcDrawEndPart, fmt);
                  }
                  else
                  {
                    ((rich_string_link)cur_obj.first).PosRect = rcDrawEndPart;
                    if (((rich_string_link)cur_obj.first).Clicked)
                    {
                      g.DrawString(strToDraw, fUrl, bpurple, rcDrawEndPart, fmt);
                    }
                    else
                    {
                      g.DrawString(strToDraw, fUrl, bwhite, rcDrawEndPart, fmt);
                    }
                  }
                  /*
                   * when end part drawing, since aware text string's ...
                   * ...                                                     ...
                   * in this case, it's size is larger than (fRight - xOff), not need
                   * to update char by char...
                   * */
                  xOff = fRight + 1;
                  break;
                }
                // Adds the same extra pixel per text run that MeasureText adds.
                if (calcMode)
                {
                  szText.Width = szText.Width + 1;
                }
                // A link's PosRect covers only its measured width, while the draw rectangle
                // reaches the right edge. Clicked links are drawn purple and others white, both
                // underlined.
                if (bStop == true)
                {
                  RectangleF rcDrawEndX = RectangleF.FromLTRB(xOff, fTopDraw, fRight, fBottom);
                  if (false == _linkSupport || cur_obj.first is string)
                  {
                    g.DrawString(strToDraw, font, bForeColor, rcDrawEndX, fmt);
                  }
                  else
                  {
                    ((rich_string_link)cur_obj.first).PosRect = RectangleF.FromLTRB(xOff, fTop, xOff + szText.Width, fBottom);
                    if (((rich_string_link)cur_obj.first).Clicked)
                    {
                      g.DrawString(strToDraw, fUrl, bpurple, rcDrawEndX, fmt);
                    }
                    else
                    {
                      g.DrawString(strToDraw, fUrl, bwhite, rcDrawEndX, fmt);
                    }
                  }
                }

                xOff += szText.Width;

                // Bold text of two or more characters gets a 2-pixel gap before an image that
                // follows it. This gap is not added to _szPrefered.
                if (strToDraw.Length > 1 && font.Bold == true )
                {
                  if (i + 1 < nCount)
                  {
                    std.pair<object, SizeF> nextObj = this.rich_text[i + 1];
                    if ( ( nextObj.first is System.Drawing.Image)) //avoid them near.
                    { 
                      xOff += 2;
                    }
                  }
                }
              }
              else
              {
                // The run overflows. If it overflows by under 3 pixels and more than nMinSize
                // would remain after a 3-pixel inset, the right edge is pulled in 3 pixels. For
                // example, with 100 pixels left and text 102 wide, the text is drawn into 97
                // pixels.
                float fRightOffPostWork = fRight;
                if (Math.Abs(fRight - xOff - szText.Width) < 3
                  && (fRight - xOff - 3) > nMinSize)
                {
                  fRightOffPostWork -= 3;
                }

                RectangleF rcDrawEnd = RectangleF.FromLTRB(xOff, fTopDraw, (fRightOffPostWork), fBottom);
                // If no more than nMaxSize is left, the run is not drawn and the suspension mark
                // takes its place at xOff.
                if (rcDrawEnd.Width <= nMaxSize)
                {
                  bedraw_suspension = true;
                  fxOffSuspension = xOff;
                  bStop = false;
                  break;
                }

                if (false == _linkSupport || cur_obj.first is string)
                {
                  g.DrawString(strToDraw, font, bForeColor, rcDrawEnd, fmt); 
                }
                else
                {
                  ((rich_string_link)cur_obj.first).PosRect = rcDrawEnd;
                  if (((rich_string_link)cur_obj.first).Clicked)
                  {
                    g.DrawString(strToDraw, fUrl, bpurple, rcDrawEnd, fmt); 
                  }
                  else
                  {
                    g.DrawString(strToDraw, fUrl, bwhite, rcDrawEnd, fmt); 
                  }
                }
                // Past this point nothing more is drawn. fxOffSuspension is moved, but
                // bedraw_suspension stays false, so no extra mark follows the trimmed text.
                xOff = fRight + 1; bStop = false;
                fxOffSuspension = xOff;
                break;
              }
            }
            else if (cur_obj.first is System.Drawing.Image)
            {
              // Only calcMode gives images a size, a fixed 16 by 16; otherwise szText stays empty
              // for them.
              if (calcMode)
              {
                szText = new SizeF(16, 16); // fixed emoticon size
              }

              if (bStop == true) // has enough room to draw.
              {
                if (i + 1 < nCount)
                {
                  std.pair<object, SizeF> nextObj = this.rich_text[i + 1];
                  if (nextObj.first is System.Drawing.Image) //avoid them near.
                  { 
                    // Two images in a row need 32 pixels left; the EmoticonSize <= nMinSize part
                    // always holds. With fRight 200 and xOff 170, 202 > 200, so the mark replaces
                    // the first image.
                    if (!((xOff + EmoticonSize * 2) > xStart
                      && EmoticonSize <= nMinSize))
                    {
                      g.DrawImage((System.Drawing.Image)cur_obj.first, (int)xOff,
                      (int)(fTop + (rc.Height - EmoticonSize) / 2.0f), EmoticonSize, EmoticonSize);
                    }
                    else
                    {
                      bedraw_suspension = true;
                      fxOffSuspension = xOff;
                      bStop = false;
                      break;
                    }
                  }
                  else if ((xOff + EmoticonSize + nMinSize >= xStart)
                    && 1 != nCount
                    && i != nCount - 1)
                  {
                    bedraw_suspension = true;
                    fxOffSuspension = xOff;
                    bStop = false;
                    break;
                  }
                  else
                  {
                    g.DrawImage((System.Drawing.Image)cur_obj.first, (int)xOff,
                    (int)(fTop + (rc.Height - EmoticonSize) / 2.0f), EmoticonSize, EmoticonSize);
                  }
                }
                else
                {
                  // The last run is drawn with no room check. Every image is centred vertically in
                  // rc, at fTop + (rc.Height - 16) / 2.
                  g.DrawImage((System.Drawing.Image)cur_obj.first, (int)xOff,
                    (int)(fTop + (rc.Height - EmoticonSize) / 2.0f), EmoticonSize, EmoticonSize);
                }
              }
            }
            else
            {
              throw new System.Exception("Unsupport rich_string inner object");
            }

          // In calcMode, each run handled by the loop adds its width, and the height becomes the
          // tallest run. Runs after a break add nothing, so _szPrefered can cover only part of the
          // text.
          if (calcMode)
          {
            cur_obj.second = szText;
            _szPrefered.Width += szText.Width;
            if (_szPrefered.Height < szText.Height)
            {
              _szPrefered.Height = szText.Height;
            }
          }

          // Images advance x here, after the size step, while text advances right after it is
          // drawn.
          if (cur_obj.first is System.Drawing.Image)
          {
            xOff += EmoticonSize;
          }
        }//for

        // Chooses the mark by the space left after fxOffSuspension. Between nMinSize and nMaxSize,
        // the dotted string goes into an nMinSize+1 wide box with path trimming. Below nMinSize, a
        // bold "..." is raised 3 pixels and drawn to the right edge. Otherwise the first form is
        // used.
        if (bedraw_suspension)
        {
          {
            if ((fRight - fxOffSuspension) <= nMaxSize && (fRight - fxOffSuspension) >= nMinSize)
            {
              fmt.Trimming = StringTrimming.EllipsisPath;
              RectangleF rcDrawSusp = RectangleF.FromLTRB(fxOffSuspension, fTop, (fxOffSuspension + nMinSize + 1), fBottom);
              g.DrawString("... ... ... ... ... ... ...", font, bForeColor, rcDrawSusp, fmt); 
            }
            else if ((fRight - fxOffSuspension) < nMinSize)
            {
              RectangleF rcDrawSusp = RectangleF.FromLTRB(fxOffSuspension, fTop - 3, rcCopy.Right, fBottom);
              fmt.Trimming = StringTrimming.Character;
              g.DrawString("...", boldFont, bForeColor, rcDrawSusp, fmt);
            }
            else
            {
              RectangleF rcDrawSusp = RectangleF.FromLTRB(fxOffSuspension, fTop, (fxOffSuspension + nMinSize + 1), fBottom);
              fmt.Trimming = StringTrimming.EllipsisPath;
              g.DrawString("... ... ... ... ... ... ...", font, bForeColor, rcDrawSusp, fmt); 
            }
            xOff = fRight + 1; 
            // Resets trimming to EllipsisCharacter even when the format came from the caller,
            // whatever its trimming was before.
            fmt.Trimming = StringTrimming.EllipsisCharacter;
          }
        }
      }//end using fords, bforecolor


      // Adds the same final pixel that MeasureText adds.
      if (calcMode)
      {
        _szPrefered.Width += 1;
      }
      // x can be fRight+1 after a trimmed draw. It is capped at the right edge before offset is
      // rounded up from it.
      if (xOff > fRight)
      {
        xOff = fRight;
      }

      offset = (int)Math.Ceiling(( xOff ));
      _fPrefered = xOff;
      if (bDisposeFmt)
      {
        fmt.Dispose();
      }
      }//end using f1
    }//end function

    /// <summary>
    /// A simpler single-line draw that accepts only strings and images; any other run, links
    /// included, throws. It first calls MeasureText so that each run's width is known. If the total
    /// is wider than rc, a leading image is followed by a bold "..." and nothing more is drawn.
    /// </summary>
    public void DrawEx(Graphics g, Font font, Color foreColor, RectangleF rc, StringFormat fmt, ref int offset, bool calcMode)
    {
      float fRight = rc.Right;
      float fTop = rc.Top;
      float fBottom = rc.Bottom;
      float xOff = (int)rc.Left;
      bool bStop = true;

      bool bDisposeFmt = false;
      if (null == fmt)
      {
        fmt = new StringFormat();
        fmt.Alignment = StringAlignment.Near;
        fmt.LineAlignment = StringAlignment.Center;
        fmt.FormatFlags |= StringFormatFlags.NoWrap;
        fmt.Trimming = StringTrimming.EllipsisCharacter;
        bDisposeFmt = true;
      }
      // MeasureText clears _toCalc, so it is set again afterwards, and the next short Draw call
      // after this method will measure.
      _toCalc = true;
      SizeF szOp = MeasureText(g, font);
      bool bNecessaryStore = false;
      _toCalc = true;
      if (szOp.Width > rc.Width)
      {
        bNecessaryStore = true;
      }

      // MeasureText has just filled _szPrefered; calcMode clears it again and rebuilds it from
      // this loop.
      if (calcMode)
      {
        _szPrefered = (SizeF)Size.Empty;
      }
      using (Font boldFont = new Font("Times New Roman", font.Size, font.Style|FontStyle.Bold))
      using (Brush bForeColor = new SolidBrush(foreColor))
      {
        g.MeasureString("...", font);
        int nCount = this.rich_text.Count;
        for (int i = 0; i < nCount; ++i)
        {
          std.pair<object, SizeF> cur_obj = this.rich_text[i];
          if (xOff >= fRight)
          {
            if (calcMode == false)
            {
              break;
            }
            else
            {
              bStop = false;
            }
          }
          SizeF szText = SizeF.Empty;
          if (cur_obj.first is string)
          {
            szText = g.MeasureString(cur_obj.first as string, font, int.MaxValue, fmt);
            // Text is drawn into the rest of the line with no fit test, and the format's trimming
            // shortens it.
            if (bStop == true)
            {
              RectangleF rcDrawEndX = RectangleF.FromLTRB(xOff, fTop, fRight, fBottom);
              g.DrawString(cur_obj.first as string, font, bForeColor, rcDrawEndX, fmt);
            }
          }
          else if (cur_obj.first is System.Drawing.Image)
          {
            if (calcMode)
            {
              szText = new SizeF(16, 16); // fixed emoticon size
            }

            if (bStop == true)
            {
              float xLimit = fRight;
              // An image is drawn when its 16 pixels fit. When it is the first run and the whole
              // content is wider than rc, a bold "..." is drawn right after it and drawing stops.
              // The format is left with no trimming.
              if (xOff + EmoticonSize <= xLimit)
              {
                g.DrawImage((System.Drawing.Image)cur_obj.first, (int)xOff,
                (int)(fTop + (rc.Height - EmoticonSize) / 2.0f), EmoticonSize, EmoticonSize);

                if (i == 0)
                {
                  if (bNecessaryStore)
                  {
                    RectangleF rcDrawEndX = RectangleF.FromLTRB(xOff + EmoticonSize, fTop - 3, fRight, fBottom);
                    fmt.Trimming = StringTrimming.None;
                    g.DrawString("...", boldFont, bForeColor, rcDrawEndX, fmt);
                    bStop = false;
                  }
                }
              }
              else
              {
                // If the image does not fit, the "..." starts 2 pixels left of x and drawing
                // stops.
                RectangleF rcDrawEndX = RectangleF.FromLTRB(xOff - 2, fTop - 3, fRight, fBottom);
                g.DrawString("...", boldFont, bForeColor, rcDrawEndX, fmt);
                bStop = false;
              }
            }
          }
          else
          {
            throw new System.Exception("Unsupport rich_string inner object");
          }

          if (calcMode)
          {
            cur_obj.second = szText;
            _szPrefered.Width += szText.Width;
            if (_szPrefered.Height < szText.Height)
            {
              _szPrefered.Height = szText.Height;
            }
          }

          // x advances by the width held in the entry's second, which for text includes the extra
          // pixel MeasureText adds and for images is 16.
          xOff += cur_obj.second.Width;
        }
      }//end using fords, bforecolor
      if (bDisposeFmt)
      {
        fmt.Dispose();
      }
      if (calcMode)
      {
        _szPrefered.Width += 1;
      }

      if (xOff > fRight)
      {
        xOff = fRight;
      }

      offset = (int)Math.Ceiling(( xOff ));
    }//end function

    /// <summary>
    /// Wraps runs into rows 18 pixels high, starting at rc's top left. A maxLines above 0 caps the
    /// number of rows. On the last allowed row it either trims text with an ellipsis or stops and
    /// draws a suspension mark at fLastRight. Reaching the cap at a row break returns with no mark.
    /// </summary>
    public void DrawMultiLineMode(Graphics g, Font font, Color foreColor, RectangleF rc, int maxLines)
    {
      int nMinSize = 0, nMaxSize = 0;
      GetUspensionMinMax(font, ref nMinSize, ref nMaxSize);
      bool bStop = false;
      float fRight = rc.Right;
      float fLastRight = rc.Right;
      RectangleF rcCopy = rc;
      float xOff = rc.Left;
      float yOff = rc.Top;
      // Row height is fixed at 18 whatever the font size.
      int nlineHeight = 18;
      using (Font fUX = new Font(font, font.Style|FontStyle.Underline))
      using (Brush bHotUrl = new SolidBrush(Color.Blue))
      using (Brush bSleectUrl = new SolidBrush(Color.Purple))
      using (StringFormat fmt = new StringFormat())
      using (Brush bForeColor = new SolidBrush(foreColor))
      using (Font boldFont = new Font("Times New Roman", font.Size, font.Style|FontStyle.Bold))
      {
        fmt.Alignment = StringAlignment.Near;
        fmt.LineAlignment = StringAlignment.Near;
        // NoWrap with a one-row layout box makes MeasureString report through charactersFitted how
        // many characters fit on the current row.
        fmt.FormatFlags = StringFormatFlags.FitBlackBox
          | StringFormatFlags.MeasureTrailingSpaces
          | StringFormatFlags.NoWrap;
        fmt.Trimming = StringTrimming.Character;
        if (_multiDrawHotkeyprefix)
        {
          fmt.HotkeyPrefix = HotkeyPrefix.Show;
        }
        else
        {
          fmt.HotkeyPrefix = HotkeyPrefix.None;
        }

        bool breakout = false;
        int currentLines = 0;
        int nindex = -1;
        foreach ( std.pair<object, SizeF> cur_obj in this.rich_text)
        {
          nindex++;
          if (cur_obj.first is string || cur_obj.first is rich_string_link )
          {
            string strAnalyzing = string.Empty;
            if (cur_obj.first is string)
            {
              strAnalyzing = (string)cur_obj.first;
            }
            else
            {
              strAnalyzing = ((rich_string_link)cur_obj.first).URL;
            }

            bool bEndWithReturnLine = false;
            // Split drops empty pieces, so a trailing newline would otherwise be lost; it is
            // recorded here to force a row break after the run. "ab\n" gives pieces ["ab"] plus a
            // break, a lone "\n" gives nothing, and "a\n\nb" gives two rows with no blank row
            // between them.
            if (strAnalyzing.Length > 1 
              && strAnalyzing.Substring( strAnalyzing.Length - 1 , 1 ) == "\n" )
            {
              bEndWithReturnLine = true;
            }

            string[] sizes = new string[] { "\n" };
            string[] lines = strAnalyzing.Split(sizes, StringSplitOptions.RemoveEmptyEntries);
            int ndx = 0;
            int lastLine = lines.GetUpperBound(0);
            for (ndx = 0; ndx <= lastLine; ndx++)
            {
              strAnalyzing = lines[ndx];
              SizeF sMeasure = SizeF.Empty;
              int nFittedChars = 0, nLinesFilled = 0;
              bool bQuitLine = false;
              // Measures how much of the piece fits from x to the right edge, draws that much, and
              // carries the remainder to a new row until all of it fits.
              while (true)
              {
                SizeF layoutArea = new SizeF(rc.Right - xOff, nlineHeight);

                sMeasure = g.MeasureString(strAnalyzing, font, layoutArea, fmt, out nFittedChars, out nLinesFilled);
                // A measured width over the box means nothing fits, so the whole piece moves to
                // the next row.
                if (sMeasure.Width > layoutArea.Width)
                {
                  nFittedChars = 0;
                }

                if (nFittedChars > 0)
                {
                  string strLine = strAnalyzing.Substring(0, nFittedChars);
                  Brush foreColorToDraw = bForeColor;
                  Font fontToDraw = font;

                  // A link's PosRect is reset on every row it fills, so a link that wraps keeps
                  // only the rectangle of its last drawn part.
                  if (true == _linkSupport && cur_obj.first is rich_string_link)
                  {
                    SizeF szMeasure = g.MeasureString(strLine, font);
                    ((rich_string_link)cur_obj.first).PosRect = RectangleF.FromLTRB(xOff, yOff, xOff + szMeasure.Width, yOff + szMeasure.Height);
                    if (((rich_string_link)cur_obj.first).Clicked)
                    {
                      foreColorToDraw = bSleectUrl;
                    }
                    else
                    {
                      foreColorToDraw = bHotUrl;
                    }
                    fontToDraw = fUX;
                  }
                  // Last allowed row: the whole remaining piece goes into the row box with
                  // ellipsis trimming, or the code decides to stop and leave room for the
                  // suspension mark.
                  if (maxLines > 0 && currentLines >= maxLines - 1)
                  {
                    fmt.Trimming = StringTrimming.EllipsisCharacter;
                    RectangleF rcLine = new RectangleF(xOff, yOff, layoutArea.Width, layoutArea.Height);
                    // At least two more newline-separated pieces follow this one. The piece is
                    // drawn plainly and marked for suspension at xOff when nMinSize+1 pixels
                    // remain after it; otherwise it is drawn with padding so trimming ends it with
                    // "...".
                    if (ndx + 1 < lastLine)
                    {
                      if (xOff + sMeasure.Width + nMinSize + 1 <= fRight)
                      {
                        g.DrawString(strAnalyzing, fontToDraw, foreColorToDraw, rcLine, fmt);
                        bStop = true;
                        fLastRight = xOff;
                      }
                      else
                      {
                        g.DrawString(strAnalyzing + "...                         ...", fontToDraw, foreColorToDraw, rcLine, fmt);
                      }
                      bQuitLine = true;
                    }
                    else if (nFittedChars < strAnalyzing.Length)
                    {
                      if (xOff + sMeasure.Width + nMinSize + 1 <= fRight
                        || sMeasure.Width > nMinSize + 2)
                      {
                        g.DrawString(strAnalyzing, fontToDraw, foreColorToDraw, rcLine, fmt);
                      }
                      else
                      {
                        bStop = true;
                        fLastRight = xOff;
                      }
                      bQuitLine = true;
                    }
                    else if (nindex + 1 < this.rich_text.Count)
                    {
                      std.pair<object, SizeF> nextObj = this.rich_text[nindex + 1];
                      bool bNearEnd = false;
                      if (nextObj.first is System.Drawing.Image)
                      {
                        bNearEnd = (xOff + EmoticonSize + sMeasure.Width) > fRight
                          && EmoticonSize >= nMinSize;
                      }
                      else
                      {
                        string strNext = string.Empty;
                        if (nextObj.first is string)
                        {
                          strNext = (string)nextObj.first;
                        }
                        else
                        {
                          strNext = ((rich_string_link)nextObj.first).URL;
                        }
                        SizeF szNext = g.MeasureString(strNext, fontToDraw);
                        if (szNext.Width < nMinSize)
                        {
                          szNext.Width = nMinSize;
                        }
                        bNearEnd = xOff + sMeasure.Width + szNext.Width + 2 > fRight
                          && szNext.Width >= nMinSize;
                      }

                      if (bNearEnd)
                      {
                        // A short piece (under nMinSize+3) with no room for the mark after it is
                        // skipped and replaced by the mark. Otherwise the piece is drawn with
                        // padding and trimmed when the next run is an image or there is no
                        // nMinSize of room after it.
                        if (sMeasure.Width + nMinSize > fRight - xOff
                          && sMeasure.Width < nMinSize + 3)
                        {
                          bStop = true;
                          fLastRight = xOff;
                          bQuitLine = true;
                        }
                        else if (nextObj.first is System.Drawing.Image
                          || !(layoutArea.Width > sMeasure.Width + nMinSize))
                        {
                          g.DrawString(strAnalyzing + "...                         ...", fontToDraw, foreColorToDraw, rcLine, fmt);
                          bQuitLine = true;
                        }
                      }
                    }

                    if (!bQuitLine)
                    {
                      g.DrawString(strAnalyzing, fontToDraw, foreColorToDraw, rcLine, fmt);
                    }
                  }
                  else
                  {
                    // Rows before the last draw only the characters that fit, at a point, with
                    // character trimming.
                    fmt.Trimming = StringTrimming.Character;
                    g.DrawString(strLine, fontToDraw, foreColorToDraw, xOff, yOff, fmt); 
                  }

                }
                // Stopping on the last row leaves the row loop, the piece loop and the run loop.
                // bStop then decides whether the mark is drawn.
                if (bQuitLine)
                {
                  breakout = true;
                  break;
                }
                if (nFittedChars >= strAnalyzing.Length)
                {
                  break;
                }
                // A full row counts against maxLines; hitting the cap returns without drawing a
                // mark.
                currentLines++;
                if (maxLines > 0)
                {
                  if (currentLines >= maxLines)
                    return;
                }
                if( nFittedChars > 0)
                strAnalyzing = strAnalyzing.Substring(nFittedChars);
                xOff = rc.Left;
                yOff += nlineHeight;
              }

              if (!bQuitLine)
              {
                // Text that fits leaves x at the end of its measured width, so the next run
                // continues on the same row.
                xOff = xOff + sMeasure.Width;

                string strLastFourChar = strAnalyzing.Substring(0, nFittedChars);
                strLastFourChar.ToLower();
                if (strLastFourChar.Length >2 &&
                   strLastFourChar.Substring(strLastFourChar.Length - 2, 2) == "\\r\\n")
                {
                  xOff = rc.Left;
                  yOff += nlineHeight;
                }
              }

              // Each newline inside a run starts a new row that counts against maxLines, unless x
              // is exactly 0.
              if (ndx != lastLine && xOff != 0)
              {
                currentLines++;
                if (maxLines > 0)
                {
                  if (currentLines >= maxLines)
                    return;
                }
                xOff = rc.Left;
                yOff += nlineHeight;
              }
            }//for

            if (bEndWithReturnLine && xOff != 0)
            {
              currentLines++;
              if (maxLines > 0)
              {
                if (currentLines >= maxLines)
                  return;
              }
              xOff = rc.Left;
              yOff += nlineHeight;
            }

            if (breakout)
              break;
          }
          else if (cur_obj.first is System.Drawing.Image)
          {
            // The room checks below apply only on the last allowed row. maxLines of 0 or less
            // never matches, because currentLines + 1 is at least 1.
            if (
              ((currentLines + 1 == maxLines) && maxLines != 0))
            {
              if (nindex + 1 < this.rich_text.Count)
              {
                std.pair<object, SizeF> nextObj = this.rich_text[nindex + 1];
                if (nextObj.first is System.Drawing.Image) //avoid them near.
                { 
                  // Two images in a row need 32 pixels, the same rule as in Draw. If they do not
                  // fit, this image is dropped and the mark goes at its x.
                  if (!((xOff + EmoticonSize * 2) > fRight
                  && EmoticonSize <= nMinSize))
                  {
                  }
                  else
                  {
                      bStop = true;
                      fLastRight = xOff;
                      break;
                  }
                }
                else
                {
                  string strURL = string.Empty;
                  if (nextObj.first is string)
                  {
                    strURL = (string)nextObj.first;
                  }
                  else
                  {
                    strURL = ((rich_string_link)nextObj.first).URL;
                  }
                  SizeF szText = g.MeasureString(strURL, font);
                  // The image is always kept when more than 16+nMinSize pixels remain. Otherwise
                  // it is suspended if the image, the next text and 2 pixels pass the edge, or,
                  // unless it is the only or last run, if the image, nMinSize and 2 pixels reach
                  // the edge.
                  if ((fRight - xOff) > (EmoticonSize + nMinSize))//just to guarantee
                  {
                  }
                  else if (xOff + EmoticonSize + szText.Width + 2 > fRight)
                  {
                    bStop = true;
                    fLastRight = xOff;
                    break;
                  }
                  else if (xOff + EmoticonSize + nMinSize + 2 >= fRight
                    && 1 != this.rich_text.Count
                    && nindex != this.rich_text.Count-1)
                  {
                    bStop = true;
                    fLastRight = xOff;
                    break;
                  }
                }
              }
              else if(( nindex + 1 == this.rich_text.Count )
                &&(xOff + 16 > fRight))
              {
                bStop = true;
                fLastRight = xOff;
                break;
              }
            }

            // An image that does not fit wraps to a new row. Reaching maxLines here ends the run
            // loop with no mark. Images are drawn at the row's top, not centred.
            if (xOff + EmoticonSize > rc.Right) // need add,
            {
              currentLines++;
              if (maxLines > 0)
              {
                if (currentLines >= maxLines)
                  break;
              }
              xOff = rc.Left;
              yOff += nlineHeight;
            }
            g.DrawImage((System.Drawing.Image)cur_obj.first, (int)xOff,
            (int)yOff, EmoticonSize, EmoticonSize);
            xOff += 16;
          }
          else
          {
            throw new System.Exception("Unsupport rich_string inner object");
          }
          if (bStop)
          {
            break;
          }
        }//foreach

        if (bStop)
        {
          {
            // Same three-way choice as in Draw, placed on the current row with a box EmoticonSize
            // pixels high.
            if ((fRight - fLastRight) <= nMaxSize && (fRight - fLastRight) >= nMinSize)
            {
              fmt.Trimming = StringTrimming.EllipsisPath;
              RectangleF rcDrawSusp = RectangleF.FromLTRB(fLastRight, yOff, (fLastRight + nMinSize + 1), yOff + EmoticonSize);
              g.DrawString("... ... ... ... ... ... ...", font, bForeColor, rcDrawSusp, fmt); 
            }
            else if ((fRight - fLastRight) < nMinSize)
            {
              //adjust...
              RectangleF rcDrawSusp = RectangleF.FromLTRB(fLastRight, yOff - 3, rcCopy.Right, yOff + EmoticonSize);
              fmt.Trimming = StringTrimming.Character;
              g.DrawString("...", boldFont, bForeColor, rcDrawSusp, fmt);
            }
            else
            {
              RectangleF rcDrawSusp = RectangleF.FromLTRB(fLastRight, yOff, (fLastRight + nMinSize + 1), yOff + EmoticonSize);
              fmt.Trimming = StringTrimming.EllipsisPath;
              g.DrawString("... ... ... ... ... ... ...", font, bForeColor, rcDrawSusp, fmt); 
            }

            xOff = fRight + 1; 
            fmt.Trimming = StringTrimming.EllipsisCharacter;
          }
        }
      }//end using
    }
    /// <summary>
    /// A simpler wrap with no suspension mark. It overwrites the caller's alignment, flags,
    /// trimming and HotkeyPrefix, and it centres text vertically in its box instead of aligning it
    /// to the top. On the last allowed row it draws the whole remaining piece with ellipsis
    /// trimming.
    /// </summary>
    public void DrawMultiLineMode(Graphics g, Font font, Color foreColor, RectangleF rc, int maxLines, StringFormat sf)
    {
      float xOff = rc.Left;
      float yOff = rc.Top;
      int nlineHeight = 18;
      using (Font fUX = new Font(font, font.Style|FontStyle.Underline))
      using (Brush bHotUrl = new SolidBrush(Color.Blue))
      using (Brush bSelectUrl = new SolidBrush(Color.Purple))
      using (Brush bForeColor = new SolidBrush(foreColor))
      {
        sf.Alignment = StringAlignment.Near;
        sf.LineAlignment = StringAlignment.Center;
        sf.FormatFlags = StringFormatFlags.FitBlackBox
          | StringFormatFlags.MeasureTrailingSpaces
          | StringFormatFlags.NoWrap;
        sf.Trimming = StringTrimming.Character;

        sf.HotkeyPrefix = HotkeyPrefix.None;

        int currentLines = 0;
        foreach (std.pair<object, SizeF> cur_obj in this.rich_text)
        {
          if (cur_obj.first is string || cur_obj.first is rich_string_link)
          {
            string strAnalyzing = string.Empty;
            if (cur_obj.first is string)
            {
              strAnalyzing = (string)cur_obj.first;
            }
            else
            {
              strAnalyzing = ((rich_string_link)cur_obj.first).URL;
            }

            bool bEndWithReturnLine = false;
            if (strAnalyzing.Length > 1 &&
              strAnalyzing.Substring(strAnalyzing.Length - 1, 1) == "\n")
            {
              bEndWithReturnLine = true;
            }
            string[] sizes = new string[] { "\n" };
            string[] lines = strAnalyzing.Split(sizes, StringSplitOptions.RemoveEmptyEntries);
            int ndx = 0;
            int lastLine = lines.GetUpperBound(0);
            for (ndx = 0; ndx <= lastLine; ndx++)
            {
              strAnalyzing = lines[ndx];
              SizeF sMeasure = SizeF.Empty;
              int nFittedChars = 0, nLinesFilled = 0;
              while (true)
              {
                SizeF layoutArea = new SizeF(rc.Right - xOff, nlineHeight);

                sMeasure = g.MeasureString(strAnalyzing, font, layoutArea, sf, out nFittedChars, out nLinesFilled);
                if (sMeasure.Width > layoutArea.Width)
                {
                  nFittedChars = 0;
                }

                if (nFittedChars > 0)
                {
                  string strLine = strAnalyzing.Substring(0, nFittedChars);
                  Brush foreColorToDraw = bForeColor;
                  Font fontToDraw = font;

                  if (true == _linkSupport && cur_obj.first is rich_string_link)
                  {
                    SizeF szMeasure = g.MeasureString(strLine, font);
                    ((rich_string_link)cur_obj.first).PosRect = RectangleF.FromLTRB(xOff, yOff, xOff + szMeasure.Width, yOff + szMeasure.Height);
                    if (((rich_string_link)cur_obj.first).Clicked)
                    {
                      foreColorToDraw = bSelectUrl;
                    }
                    else
                    {
                      foreColorToDraw = bHotUrl;
                    }
                    fontToDraw = fUX;
                  }
                  // If the piece does not fit, the loop goes on after this draw, counts the row
                  // and returns once maxLines is reached. With maxLines 2 on the second row, the
                  // trimmed text is drawn, currentLines becomes 2, and the method returns.
                  if (maxLines > 0 && currentLines >= maxLines - 1)
                  {
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    g.DrawString(strAnalyzing, fontToDraw, foreColorToDraw, new RectangleF(xOff, yOff, layoutArea.Width, layoutArea.Height), sf);
                  }
                  else
                  {
                    sf.Trimming = StringTrimming.Character;
                    g.DrawString(strLine,fontToDraw, foreColorToDraw, xOff, yOff, sf);
                  }
                }
                if (nFittedChars >= strAnalyzing.Length)
                {
                  break;
                }
                // Row breaks, newline breaks and image wraps return as soon as currentLines
                // reaches a positive maxLines.
                currentLines++;
                if (maxLines > 0)
                {
                  if (currentLines >= maxLines)
                    return;
                }
                if (nFittedChars > 0)
                {
                  strAnalyzing = strAnalyzing.Substring(nFittedChars);
                }

                xOff = rc.Left;
                yOff += nlineHeight;
              }
              xOff = xOff + sMeasure.Width;

              string strLastFourChar = strAnalyzing.Substring(0, nFittedChars);
              strLastFourChar.ToLower();
              if (strLastFourChar.Length > 2 &&
                 strLastFourChar.Substring(strLastFourChar.Length - 2, 2) == "\\r\\n")
              {
                xOff = rc.Left;
                yOff += nlineHeight;
              }

              if (ndx != lastLine && xOff != 0)
              {
                currentLines++;
                if (maxLines > 0)
                {
                  if (currentLines >= maxLines)
                    return;
                }
                xOff = rc.Left;
                yOff += nlineHeight;
              }
            }//for

            if (bEndWithReturnLine && xOff != 0)
            {
              currentLines++;
              if (maxLines > 0)
              {
                if (currentLines >= maxLines)
                  return;
              }
              xOff = rc.Left;
              yOff += nlineHeight;
            }
          }
          else if (cur_obj.first is System.Drawing.Image)
          {
            // Images wrap when fewer than 16 pixels remain and are drawn at the top of the row.
            if (xOff + EmoticonSize > rc.Right) // need add,
            {
              currentLines++;
              if (maxLines > 0)
              {
                if (currentLines >= maxLines)
                  return;
              }

              xOff = rc.Left;
              yOff += nlineHeight;
            }
            g.DrawImage((System.Drawing.Image)cur_obj.first, (int)xOff,
              (int)yOff, EmoticonSize, EmoticonSize);
            xOff += 16;
          }
          else
          {
            throw new System.Exception("Unsupport rich_string inner object");
          }
        }//foreach
      }//end using
    }

    public SizeF MeasureMultiLineMode(Graphics g, Font font, int width, int maxLines, out int line)
    {
      float xOff = 0.0f;
      int nlineheight = 18;
      SizeF bounds = new SizeF(0, nlineheight);
      line = 0;
      if (!string.IsNullOrEmpty(this.plane_text))
      {
        line ++;
        using (StringFormat sf = new StringFormat())
        {
          sf.Alignment = StringAlignment.Near;
          sf.LineAlignment = StringAlignment.Near;
          sf.FormatFlags = StringFormatFlags.FitBlackBox
            | StringFormatFlags.MeasureTrailingSpaces
            | StringFormatFlags.NoWrap;
          sf.Trimming = StringTrimming.Character;

          sf.HotkeyPrefix = HotkeyPrefix.None;

          foreach (std.pair<object, SizeF> cur_obj in this.rich_text)
          {
            if (cur_obj.first is string || cur_obj.first is rich_string_link)
            {
              string strAnalyzing = string.Empty;
              if (cur_obj.first is string)
              {
                strAnalyzing = (string)cur_obj.first;
              }
              else
              {
                strAnalyzing = ((rich_string_link)cur_obj.first).URL;
              }

              // This splits on "\n", as the drawing methods do, so the measured row count matches
              // what is drawn.
              string[] sizes = new string[] { "\n" };
              string[] lines = strAnalyzing.Split(sizes, StringSplitOptions.RemoveEmptyEntries);
              int ndx = 0;
              int lastLine = lines.GetUpperBound(0);

              for (ndx = 0; ndx <= lastLine; ndx++)
              {
                strAnalyzing = lines[ndx];
                SizeF sMeasure = SizeF.Empty;
                while (true)
                {
                  SizeF layoutArea = new SizeF(width - xOff, nlineheight);

                  int nFittedChars = 0, nLinesFilled = 0;
                  sMeasure = g.MeasureString(strAnalyzing, font, layoutArea, sf, out nFittedChars, out nLinesFilled);
                  if (sMeasure.Width > layoutArea.Width)
                  {
                    nFittedChars = 0;
                  }
                  // A row that starts at 0 always takes at least one character, so a width
                  // narrower than one glyph still moves forward one character per row.
                  if (nFittedChars == 0 && xOff == 0)
                  {
                    nFittedChars = 1;
                  }

                  // The rest of the piece fits, so it stays on this row and x moves past it after
                  // the loop.
                  if (nFittedChars >= strAnalyzing.Length)
                  {
                    break;
                  }
                  // Each row break raises bounds.Width to at least x, adds height under the
                  // maxLines rule and counts the row.
                  if (bounds.Width < xOff)
                  {
                    bounds.Width = xOff;
                  }
                  if (maxLines <= 0 || line < maxLines)
                  {
                    bounds.Height += nlineheight;
                  }
                  line ++;
                  if(nFittedChars > 0)
                  strAnalyzing = strAnalyzing.Substring(nFittedChars);
                  xOff = 0.0f;
                }

                xOff = xOff + sMeasure.Width;
                // A newline inside a run ends the row the same way, unless x is exactly 0.
                if (ndx != lastLine && xOff != 0)
                {
                  if (bounds.Width < xOff)
                  {
                    bounds.Width = xOff;
                  }
                  if (maxLines <= 0 || line < maxLines)
                  {
                    bounds.Height += nlineheight;
                  }
                  xOff = 0;
                  line ++;
                }
              }
            }
            else if (cur_obj.first is System.Drawing.Image)
            {
              // Images take 16 pixels and wrap when they would pass width, just as in the draw.
              if (xOff + EmoticonSize > width)
              {
                if (bounds.Width < xOff)
                {
                  bounds.Width = xOff;
                }
                if (maxLines <= 0 || line < maxLines)
                {
                  bounds.Height += nlineheight;
                }
                line ++;
                xOff = 0.0f;
              }
              xOff += 16;
            }
            else
            {
              throw new System.Exception("Unsupport rich_string inner object");
            }
          }//foreach
        }//end using
        // The last row is never closed by a break, so its width is checked here.
        if (bounds.Width < xOff)
        {
          bounds.Width = xOff;
        }
        xOff = 0.0f;
      }
      return bounds;
    }

    /// <summary>
    /// Uses the default single-line, ellipsis-trimmed format.
    /// </summary>
    public SizeF MeasureText(Graphics g, Font font)
    {
      return MeasureText(g, font, null);
    } //end function

    /// <summary>
    /// Sums the run widths without drawing. Text is measured with unbounded width plus 1 pixel, and
    /// images count as 16 by 16; height is the tallest run. It adds 1, raises the width to
    /// nMinSize+1 if smaller when runs exist, adds 2, and clears _toCalc. One 30.4-pixel run at 9
    /// points gives 30.4+1+1+2 = 34.4. No runs gives width 1 and height 0.
    /// </summary>
    public SizeF MeasureText(Graphics g, Font font, StringFormat fmt)
    {
      bool bDisposeFmt = false;
      if (null == fmt)
      {
        fmt = new StringFormat();
        fmt.Alignment = StringAlignment.Near;
        fmt.LineAlignment = StringAlignment.Center;
        fmt.FormatFlags |= StringFormatFlags.NoWrap;
        fmt.Trimming = StringTrimming.EllipsisCharacter;
        bDisposeFmt = true;
      }
      _szPrefered = (SizeF)Size.Empty;
      foreach (std.pair<object, SizeF> cur_obj in this.rich_text)
      {
        SizeF sizeObj;
        if (cur_obj.first is string || cur_obj.first is rich_string_link)
        {
          if (cur_obj.first is string)
          {
            sizeObj = g.MeasureString(cur_obj.first as string, font, int.MaxValue, fmt);
          }
          else
          {
            sizeObj = g.MeasureString(((rich_string_link)cur_obj.first).URL, font, int.MaxValue, fmt);
          }
          sizeObj.Width += 1;
        }
        else if (cur_obj.first is System.Drawing.Image) //emoticon
        {
          sizeObj = new SizeF(16, 16);
        }
        else
        {
          throw new System.Exception("Unsupport rich_string inner object");
        }

        cur_obj.second = sizeObj;
        _szPrefered.Width += sizeObj.Width;
        if (_szPrefered.Height < sizeObj.Height)
        {
          _szPrefered.Height = sizeObj.Height;
        }
      }
      if (bDisposeFmt)
      {
        fmt.Dispose();
      }
      _szPrefered.Width += 1;
      _toCalc = false;

      //to promise not 0.
      if (rich_text.Count > 0)
      {
        int nMinSize = 0, nMaxSize = 0;
        GetUspensionMinMax(font, ref nMinSize, ref nMaxSize);
        if (_szPrefered.Width < nMinSize)
        {
          _szPrefered.Width = nMinSize+1;
        }
        _szPrefered.Width += 2;
      }
      return _szPrefered;
    } //end function

    public bool UrlMouseTest(System.Drawing.Point pt)
    {
      // Point.IsEmpty is true at (0, 0), so that point never hovers over a link.
      if (pt.IsEmpty)
      { 
        return false;
      }

      bool bRedraw = false;
      // MouseHover is called on every link, not only until the first match, and the result is true
      // if any of them returns true. Hit areas come from PosRect, which only the draw methods set.
      foreach (std.pair<object, SizeF> cur_obj in this.rich_text)
      {
        if (cur_obj.first is rich_string_link)
        {
          if (((rich_string_link)cur_obj.first).MouseHover(pt))
            bRedraw = true;
        }
      }
      return bRedraw;
    }//function

    /// <summary>
    /// Returns the URL of the first link whose HitTest passes and marks it Clicked, so the next
    /// draw shows it purple. It returns an empty string when nothing is hit or the point is (0, 0).
    /// </summary>
    public string UrlMouseHitTest(System.Drawing.Point pt)
    {
      if (pt.IsEmpty)
      { 
        return string.Empty;
      }

      foreach (std.pair<object, SizeF> cur_obj in this.rich_text)
      {
        if (cur_obj.first is rich_string_link 
          && ((rich_string_link)cur_obj.first).HitTest(pt))
        {
          ((rich_string_link)cur_obj.first).Clicked = true;
          return ((rich_string_link)cur_obj.first).URL;
        }
      }

      return string.Empty;
    }//function
  }//class
}//ns
