using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    public delegate int NodeAdded(TreeNode node);
    public delegate int NodeInserted(int index, TreeNode node);
    public delegate TreeNode NodeGot(int index);
    public delegate void NodeRemoveAt(int index);
    public delegate void NodeClear();
    public delegate int NodeCount();

    /// <summary>
    /// What a column of a PaintTreeNode shows.
    /// </summary>
    public enum PaintTreeColumnType
    {
        TEXT,
        IMAGE,
        CHECKBOX
    }

    /// <summary>
    /// One painted cell of a tree row: a text or an image. ColumnRec is the place the tree last
    /// measured it at; it is a field so the tree can move one edge of it in place.
    /// </summary>
    public class PaintTreeColumn
    {
        public Rectangle ColumnRec;
        /// <summary>Gap before the column, after the previous one.</summary>
        public int ident;
        public Image image;
        /// <summary>A selection border is drawn around the run of columns ending here.</summary>
        public bool bHoverRectangle;
        public bool bDrawRectangle;
        /// <summary>State images of an image button column, and the state shown.</summary>
        public ImageList ImageList;
        public int ImageListStatus;

        private int _column;
        private string _columnText = string.Empty;
        private PaintTreeColumnType _columnType = PaintTreeColumnType.TEXT;
        private Font _columnFont = Control.DefaultFont;
        private Color _columnColor = SystemColors.ControlText;
        private bool _visible = true;

        public int Column
        {
            get { return _column; }
            set { _column = value; }
        }

        public string ColumnText
        {
            get { return _columnText; }
            set { _columnText = value ?? string.Empty; }
        }

        public PaintTreeColumnType ColumnType
        {
            get { return _columnType; }
            set { _columnType = value; }
        }

        public Font ColumnFont
        {
            get { return _columnFont; }
            set { _columnFont = value; }
        }

        public Color ColumnColor
        {
            get { return _columnColor; }
            set { _columnColor = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
    }

    /// <summary>
    /// The columns of one tree row, in painting order.
    /// </summary>
    public class ColumnCollection : IEnumerable<PaintTreeColumn>
    {
        private readonly List<PaintTreeColumn> _columns = new List<PaintTreeColumn>();

        public int Add(PaintTreeColumn column)
        {
            _columns.Add(column);
            return _columns.Count - 1;
        }

        public void Clear()
        {
            _columns.Clear();
        }

        public PaintTreeColumn this[int index]
        {
            get { return _columns[index]; }
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public int ColumnCount
        {
            get { return _columns.Count; }
        }

        public IEnumerator<PaintTreeColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _columns.GetEnumerator();
        }
    }

    /// <summary>
    /// A node list whose storage is somewhere else (the TreeView's or a node's own nodes): every
    /// operation is handed to its owner through the On* events.
    /// </summary>
    public class PaintTreeNodeCollection : IEnumerable
    {
        public event NodeAdded OnNodeAdded;
        public event NodeInserted OnNodeInserted;
        public event NodeGot OnNodeGot;
        public event NodeRemoveAt OnNodeRemove;
        public event NodeClear OnNodeClear;
        public event NodeCount OnNodeCount;

        public int Add(TreeNode node)
        {
            return OnNodeAdded(node);
        }

        public int Insert(int index, TreeNode node)
        {
            return OnNodeInserted(index, node);
        }

        public TreeNode this[int index]
        {
            get { return OnNodeGot(index); }
        }

        public int Count
        {
            get { return OnNodeCount(); }
        }

        public void RemoveAt(int index)
        {
            OnNodeRemove(index);
        }

        public int IndexOf(TreeNode node)
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                if (this[i] == node)
                    return i;
            }
            return -1;
        }

        public void Remove(TreeNode node)
        {
            int index = IndexOf(node);
            if (index >= 0)
                RemoveAt(index);
        }

        public void Clear()
        {
            OnNodeClear();
        }

        public IEnumerator GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
                yield return this[i];
        }
    }

    /// <summary>
    /// A tree node painted by PaintTreeCtrl from its Columns.
    /// </summary>
    public class PaintTreeNode : TreeNode
    {
        private readonly ColumnCollection _columns = new ColumnCollection();
        internal PaintTreeNodeCollection _nodes;

        public PaintTreeNode()
            : base()
        {
            _nodes = new PaintTreeNodeCollection();
            _nodes.OnNodeAdded += delegate(TreeNode node) { return Nodes.Add(node); };
            _nodes.OnNodeInserted += delegate(int index, TreeNode node) { Nodes.Insert(index, node); return index; };
            _nodes.OnNodeGot += delegate(int index) { return Nodes[index]; };
            _nodes.OnNodeRemove += delegate(int index) { Nodes.RemoveAt(index); };
            _nodes.OnNodeClear += delegate() { Nodes.Clear(); };
            _nodes.OnNodeCount += delegate() { return Nodes.Count; };
        }

        public ColumnCollection Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// The row of this node in the tree's client coordinates.
        /// </summary>
        public Rectangle PaintTreeNodeBounds
        {
            get { return this.Bounds; }
        }
    }
}
