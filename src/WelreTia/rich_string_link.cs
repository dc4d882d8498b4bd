/*
 * Represents a clickable link drawn over text: it keeps a URL, a list of rectangles where the link
 * appears, and hover and clicked flags. Point tests check each rectangle in turn. Clicked state is
 * kept in two places, a per-instance flag and a static list of URLs shared by every instance, so a
 * newly built link whose URL was clicked before already reports Clicked as true. The constructors
 * call Clear first and then set only the fields they take.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelreTia
{
    public class rich_string_link
    {
        public List<RectangleF> PosRects {
            get
            { 
                return _posRects; 
            }
            // Copies the elements into the existing list rather than replacing it, so a list
            // reference obtained from the getter stays current.
            set
            {   _posRects.Clear();
                foreach(RectangleF i in value)
                    _posRects.Add(i);
            }
        }

        public RectangleF PosRect
        {
            get
            {
                // With no rectangles the link has no position, and Empty is returned.
                if (_posRects.Count > 0)
                    return _posRects[0];
                else
                    return RectangleF.Empty;
            }
            set
            {
                // Appends rather than replaces, so assigning twice leaves two rectangles and the
                // getter still returns the first one.
                AddRect(value);
                
            }
        }

        

        public string URL
        { 
            get
            { 
                return _strUrl; 
            }
            set
            { 
                _strUrl = value; 
            }         
        }

        /// <summary>
        /// True once this link, or any link to the same URL, was clicked: setting true records the
        /// URL in the shared clicked list, which outlasts the links rebuilt with their text.
        /// </summary>
        public bool Clicked
        {
            get
            {
                return _linkClicked || _clickedURLs.Contains(_strUrl);
            }
            set 
            { 
                // Setting false clears only this instance's flag; the URL stays in the shared
                // list, so the getter can still return true.
                _linkClicked = value;
                if (_linkClicked)
                {
                    int i = 0; 
                    // The loop leaves i equal to Count only when no entry matches, so each URL is
                    // added at most once.
                    for (i=0; i< _clickedURLs.Count; i++)
                    {
                        if (String.Equals(_clickedURLs[i], _strUrl))
                            break;
                    }
                    if (i >= _clickedURLs.Count)
                        _clickedURLs.Add(_strUrl);
                }
            }
        }

        private List<RectangleF> _posRects = new List<RectangleF>() ;
        private string _strUrl = String.Empty;
        private bool _linkClicked = false;
        private bool _mouseHover = false;
        /// <summary>
        /// Shared by all instances and never pruned here, so clicked state lasts for the process.
        /// </summary>
        public static List<string> _clickedURLs = new List<string>();
        public rich_string_link()
        {
            Clear();
        }
        public rich_string_link(string strURL)
        {
            Clear();
            this._strUrl = strURL;
        }
        public rich_string_link(RectangleF rect, string strURL, bool bChicked)
        {
            Clear();
            // Clear emptied the list just before, so this leaves exactly one rectangle.
            PosRect = rect;
            _strUrl = strURL;
            this._linkClicked = bChicked;
        }

        public void Clear()
        {
            _posRects.Clear();
            _strUrl = String.Empty;
            _linkClicked = false;
            _mouseHover = false;
        }
        public void AddRect(RectangleF rect)
        {
            _posRects.Add(rect);
        }
        public void ClearRectOnly()
        {
            _posRects.Clear();
        }

        /// <summary>
        /// Recomputes the hover flag on every call, so moving off the link resets it.
        /// </summary>
        public bool MouseHover(Point pt)
        {
            if (HitTest(pt))
                _mouseHover = true;
            else
                _mouseHover = false;
            return _mouseHover;
        }
        public bool HitTest(Point pt)
        {
            if (_posRects.Count == 0)
                return false;
            foreach (RectangleF rect in _posRects)
            {
                if (PtInRect(pt, rect))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Edges count as inside on all four sides, so for a rectangle with X 10 and Width 5, a
        /// point at X 15 is a hit.
        /// </summary>
        private bool PtInRect(Point pt, RectangleF rect)
        {
            if (pt.X >= rect.Left && pt.X <= rect.Right && pt.Y >= rect.Top && pt.Y <= rect.Bottom)
                return true;
            else
                return false;
        }
    }    
}
