using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace Zenmevio.Utils.TagParser
{
    /// <summary>
    /// An attribute of a tag.
    /// </summary>
    public class TagAttribute
    {
        private readonly string _name;
        private readonly string _value;

        public TagAttribute(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// The attributes of a tag; names are matched without regard to case, and a missing one
    /// is null.
    /// </summary>
    public class TagAttributeCollection : List<TagAttribute>
    {
        public TagAttribute this[string name]
        {
            get
            {
                foreach (TagAttribute attr in this)
                {
                    if (string.Equals(attr.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return attr;
                    }
                }
                return null;
            }
        }

        internal string GetValue(string name)
        {
            TagAttribute attr = this[name];
            return attr == null ? null : attr.Value;
        }
    }

    /// <summary>
    /// A node of the markup: a run of text (Name is empty), or an element with its attributes
    /// and children. Elements that format text have their own classes.
    /// </summary>
    public class TagNode
    {
        private string _name = string.Empty;
        private string _text = string.Empty;
        private string _xhtml = string.Empty;
        private TagAttributeCollection _attributes = new TagAttributeCollection();
        private List<TagNode> _children = new List<TagNode>();
        private TagNode _parent;
        private TagNode _next;

        /// <summary>
        /// The tag name in lower case; empty for text.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        public TagAttributeCollection Attributes
        {
            get { return _attributes; }
        }

        public TagNode Parent
        {
            get { return _parent; }
        }

        public TagNode Next
        {
            get { return _next; }
        }

        public bool HasChild
        {
            get { return _children.Count > 0; }
        }

        public TagNode FirstChild
        {
            get { return _children.Count > 0 ? _children[0] : null; }
        }

        public IList<TagNode> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// The text the node shows: its own text, or its children's text one after another.
        /// </summary>
        public virtual string Text
        {
            get
            {
                if (_children.Count == 0)
                {
                    return _text;
                }
                StringBuilder sb = new StringBuilder();
                foreach (TagNode child in _children)
                {
                    sb.Append(child.Text);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The markup of the node as it stood in the parsed text.
        /// </summary>
        public string XHTML
        {
            get { return _xhtml; }
            internal set { _xhtml = value; }
        }

        internal void SetText(string text)
        {
            _text = text;
        }

        internal void AppendChild(TagNode child)
        {
            child._parent = this;
            if (_children.Count > 0)
            {
                _children[_children.Count - 1]._next = child;
            }
            _children.Add(child);
        }

        internal void SetNext(TagNode next)
        {
            _next = next;
        }

        /// <summary>
        /// The nearest enclosing element of that tag name, or null.
        /// </summary>
        public TagNode GetAncestor(string name)
        {
            for (TagNode node = _parent; node != null; node = node._parent)
            {
                if (string.Equals(node._name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// &lt;font face=.. size=.. color=..&gt;: what the attributes leave out comes from the
    /// enclosing font element, else the default font and black. Colors are "#rrggbb", color
    /// names or ARGB numbers.
    /// </summary>
    public class FontElement : TagNode
    {
        public string Face
        {
            get
            {
                string face = Attributes.GetValue("face");
                if (!string.IsNullOrEmpty(face))
                {
                    return face;
                }
                FontElement outer = GetAncestor("font") as FontElement;
                return outer != null ? outer.Face : SystemFonts.DefaultFont.Name;
            }
        }

        public float Size
        {
            get
            {
                float size;
                string text = Attributes.GetValue("size");
                if (text != null && float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out size) && size > 0)
                {
                    return size;
                }
                FontElement outer = GetAncestor("font") as FontElement;
                return outer != null ? outer.Size : SystemFonts.DefaultFont.Size;
            }
        }

        public Color Color
        {
            get
            {
                string text = Attributes.GetValue("color");
                if (!string.IsNullOrEmpty(text))
                {
                    int argb;
                    text = text.Trim();
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
                    {
                        return Color.FromArgb(argb);
                    }
                    try
                    {
                        Color color = ColorTranslator.FromHtml(text);
                        if (!color.IsEmpty)
                        {
                            return color;
                        }
                    }
                    catch (Exception)
                    {
                        // An unknown color name counts as none.
                    }
                }
                FontElement outer = GetAncestor("font") as FontElement;
                return outer != null ? outer.Color : Color.Black;
            }
        }
    }

    /// <summary>
    /// &lt;a href=..&gt;.
    /// </summary>
    public class HyperlinkElement : TagNode
    {
        public string Href
        {
            get { return Attributes.GetValue("href") ?? string.Empty; }
        }
    }

    public class BoldElement : TagNode
    {
    }

    public class ItalicElement : TagNode
    {
    }

    public class UnderlineElement : TagNode
    {
    }

    public class StrikeElement : TagNode
    {
    }

    /// <summary>
    /// &lt;OBJECT TYPE=..&gt;: an embedded customized emotion ("CE") or image ("IMG").
    /// </summary>
    public class ObjectElement : TagNode
    {
        public ObjectType Type
        {
            get
            {
                string type = (Attributes.GetValue("type") ?? string.Empty).Trim().ToUpperInvariant();
                switch (type)
                {
                    case "CE":
                        return ObjectType.CustomEmotion;
                    case "IMG":
                        return ObjectType.DirectSendImage;
                }
                return ObjectType.Other;
            }
        }
    }
}
