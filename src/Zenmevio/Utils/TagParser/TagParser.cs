/*
 * Builds the node tree in one pass over the markup. Text between tags becomes text nodes, and each
 * tag becomes an element attached to the innermost open element or, when none is open, to the
 * top-level list. Open elements are kept on a stack of OpenElement records that hold each one's
 * start position, so a closing tag can set XHTML, the source from the opening tag through the
 * closing one, on every element it closes. Create is the only entry point and parses at once;
 * Nodes and Text then read the finished result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Zenmevio.Utils.TagParser
{
    /// <summary>
    /// Parses the HTML-like markup of messages and labels into a tree of TagNodes: elements
    /// (font, a, b, i, u, s, OBJECT, ...) and runs of text. Tag names and attribute names are
    /// read without regard to case; attribute values may be double-quoted, single-quoted or
    /// bare. A closing tag closes the matching open element and those inside it; one with no
    /// open match is dropped, as are elements left open at the end. &lt;br&gt; is a line break.
    /// </summary>
    public class TagParser
    {
        private readonly List<TagNode> _nodes = new List<TagNode>();
        /// <summary>
        /// Set at construction; decides whether text and attribute values are decoded.
        /// </summary>
        private readonly bool _decode;

        private TagParser(bool decode)
        {
            _decode = decode;
        }

        /// <summary>
        /// Parses html. With decode, character references in the text (&amp;lt; &amp;amp;
        /// &amp;#39; ...) become the characters they stand for.
        /// </summary>
        public static TagParser Create(string html, bool decode)
        {
            TagParser parser = new TagParser(decode);
            // Null is parsed as empty markup and gives no nodes.
            parser.Parse(html ?? string.Empty);
            return parser;
        }

        /// <summary>
        /// The top-level nodes.
        /// </summary>
        public List<TagNode> Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// The text of the markup without its tags.
        /// </summary>
        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (TagNode node in _nodes)
                {
                    // Joins each top-level node's Text in document order.
                    sb.Append(node.Text);
                }
                return sb.ToString();
            }
        }

        private class OpenElement
        {
            public TagNode Node;
            /// <summary>
            /// The index of the element's '&lt;' in the markup, where its XHTML begins.
            /// </summary>
            public int Start;
        }

        private void Parse(string html)
        {
            List<OpenElement> open = new List<OpenElement>();
            int pos = 0;
            int textStart = 0;
            while (pos < html.Length)
            {
                // A '<' starts a tag only when an ASCII letter or '/' follows it, so in "a < b" or
                // "<3" it stays part of the text.
                if (html[pos] != '<' || pos + 1 >= html.Length || !IsTagStart(html[pos + 1]))
                {
                    pos++;
                    continue;
                }
                int end = FindTagEnd(html, pos);
                // A '<' with no closing '>' ends the tag scan, and everything from textStart on,
                // the '<' included, becomes text.
                if (end < 0)
                {
                    break;
                }
                // The text since the previous tag is added before the tag is handled, so it goes
                // into the element that was open until now.
                AddText(open, html.Substring(textStart, pos - textStart));
                string tag = html.Substring(pos + 1, end - pos - 1);
                if (tag.StartsWith("/"))
                {
                    // Example: for "<b>hi</b>", the b element opened at 0 and its closing tag ends
                    // at 8, so end + 1 is 9 and its XHTML is the whole "<b>hi</b>".
                    CloseElement(open, tag.Substring(1).Trim().ToLowerInvariant(), html, end + 1);
                }
                else
                {
                    bool selfClosing = tag.EndsWith("/");
                    if (selfClosing)
                    {
                        // The slash is removed before the name is read, so "<br/>" and "<br />"
                        // both give the name br.
                        tag = tag.Substring(0, tag.Length - 1);
                    }
                    TagNode element = CreateElement(tag);
                    if (element.Name == "br")
                    {
                        // br never opens an element, even without a slash, so the text after it is
                        // not nested inside it.
                        element.SetText("\r\n");
                        selfClosing = true;
                    }
                    // The element is added to its parent before it is pushed, so it becomes a
                    // child of the element that was open, not of itself.
                    Add(open, element);
                    if (selfClosing)
                    {
                        element.XHTML = html.Substring(pos, end + 1 - pos);
                    }
                    else
                    {
                        OpenElement item = new OpenElement();
                        item.Node = element;
                        item.Start = pos;
                        open.Add(item);
                    }
                }
                pos = end + 1;
                textStart = pos;
            }
            // The text after the last tag, or all of the input when no tag was found.
            AddText(open, html.Substring(textStart));
            // Elements left open end with the text.
            foreach (OpenElement item in open)
            {
                // The XHTML of each such element runs from its opening tag to the end of the
                // input.
                item.Node.XHTML = html.Substring(item.Start);
            }
        }

        private static bool IsTagStart(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '/';
        }

        private static int FindTagEnd(string html, int start)
        {
            char quote = '\0';
            // The search starts after the '<' and skips any '>' inside quotes, so in <a
            // href="x>y"> the tag ends at the last '>'. A quote that is never closed makes the
            // search run to the end and return -1.
            for (int i = start + 1; i < html.Length; i++)
            {
                char c = html[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '>')
                {
                    return i;
                }
            }
            return -1;
        }

        private void Add(List<OpenElement> open, TagNode node)
        {
            if (open.Count > 0)
            {
                // Inside an element the node becomes its child; only top-level nodes are chained
                // with SetNext.
                open[open.Count - 1].Node.AppendChild(node);
            }
            else
            {
                if (_nodes.Count > 0)
                {
                    _nodes[_nodes.Count - 1].SetNext(node);
                }
                _nodes.Add(node);
            }
        }

        private void AddText(List<OpenElement> open, string text)
        {
            if (text.Length == 0)
            {
                return;
            }
            TagNode node = new TagNode();
            // &apos; becomes an apostrophe before decoding, while XHTML always keeps the text as
            // written.
            node.SetText(_decode ? WebUtility.HtmlDecode(text.Replace("&apos;", "'")) : text);
            node.XHTML = text;
            Add(open, node);
        }

        private static void CloseElement(List<OpenElement> open, string name, string html, int end)
        {
            for (int i = open.Count - 1; i >= 0; i--)
            {
                // Searches from the innermost element outward. In "<b><i>x</b>" the i element is
                // closed as well, and its XHTML becomes "<i>x</b>". A name with no open match
                // changes nothing, and the closing tag itself is dropped.
                if (open[i].Node.Name == name)
                {
                    for (int j = open.Count - 1; j >= i; j--)
                    {
                        open[j].Node.XHTML = html.Substring(open[j].Start, end - open[j].Start);
                    }
                    open.RemoveRange(i, open.Count - i);
                    return;
                }
            }
        }

        private TagNode CreateElement(string tag)
        {
            int i = 0;
            while (i < tag.Length && !char.IsWhiteSpace(tag[i]))
            {
                i++;
            }
            // The name is the text up to the first whitespace, lowercased. Names not in the switch
            // become plain TagNodes that keep their name.
            string name = tag.Substring(0, i).ToLowerInvariant();
            TagNode element;
            switch (name)
            {
                case "font":
                    element = new FontElement();
                    break;
                case "a":
                    element = new HyperlinkElement();
                    break;
                case "b":
                case "strong":
                    element = new BoldElement();
                    break;
                case "i":
                case "em":
                    element = new ItalicElement();
                    break;
                case "u":
                    element = new UnderlineElement();
                    break;
                case "s":
                case "strike":
                    element = new StrikeElement();
                    break;
                case "object":
                    element = new ObjectElement();
                    break;
                default:
                    element = new TagNode();
                    break;
            }
            element.Name = name;
            ParseAttributes(tag, i, element.Attributes);
            return element;
        }

        private void ParseAttributes(string tag, int pos, TagAttributeCollection attributes)
        {
            while (pos < tag.Length)
            {
                while (pos < tag.Length && char.IsWhiteSpace(tag[pos]))
                {
                    pos++;
                }
                int nameStart = pos;
                // A name ends at '=' or at whitespace and is stored as written; a name with no '='
                // after it gets an empty value.
                while (pos < tag.Length && tag[pos] != '=' && !char.IsWhiteSpace(tag[pos]))
                {
                    pos++;
                }
                string name = tag.Substring(nameStart, pos - nameStart);
                while (pos < tag.Length && char.IsWhiteSpace(tag[pos]))
                {
                    pos++;
                }
                string value = string.Empty;
                if (pos < tag.Length && tag[pos] == '=')
                {
                    pos++;
                    while (pos < tag.Length && char.IsWhiteSpace(tag[pos]))
                    {
                        pos++;
                    }
                    if (pos < tag.Length && (tag[pos] == '"' || tag[pos] == '\''))
                    {
                        char quote = tag[pos];
                        // A quoted value may contain spaces and the other kind of quote; with no
                        // closing quote, it runs to the end of the tag.
                        int close = tag.IndexOf(quote, pos + 1);
                        if (close < 0)
                        {
                            close = tag.Length;
                        }
                        value = tag.Substring(pos + 1, close - pos - 1);
                        pos = Math.Min(tag.Length, close + 1);
                    }
                    else
                    {
                        int valueStart = pos;
                        // A bare value ends at the first whitespace.
                        while (pos < tag.Length && !char.IsWhiteSpace(tag[pos]))
                        {
                            pos++;
                        }
                        value = tag.Substring(valueStart, pos - valueStart);
                    }
                }
                // An empty name, as with a stray "=x", is dropped together with its value; pos has
                // still moved forward, so the loop ends.
                if (name.Length > 0)
                {
                    attributes.Add(new TagAttribute(name, _decode ? WebUtility.HtmlDecode(value) : value));
                }
            }
        }
    }
}
