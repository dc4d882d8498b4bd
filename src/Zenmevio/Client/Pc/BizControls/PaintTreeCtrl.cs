/*
 * A TreeView that draws its own rows, each split into text or image columns, instead of using the
 * native look. The constructor wires the events of the PaintTreeNodeCollection returned by Nodes
 * so that adding, inserting, getting, removing, clearing and counting act on the base TreeView's
 * node list. OnPaint walks the clip rectangle in 16-pixel bands and passes the node under each
 * band to PaintNode. PaintNode lays out each column with CalculateColumnRect, fills the selection
 * colour, draws borders and draws the expand or collapse glyph. The column rectangles found while
 * painting are stored on the columns, and the invalidate helpers reuse them later to repaint parts
 * of a row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
	public class PaintTreeCtrl : System.Windows.Forms.TreeView
	{
		private System.Windows.Forms.ImageList imageList1;
		protected System.ComponentModel.IContainer components;
		/// <summary>
		/// Returned by the Nodes property; its events are answered by the _nodes_On* handlers
		/// below, which act on base.Nodes.
		/// </summary>
		private PaintTreeNodeCollection _nodes;
		private Color _bkColor;
		private Color _selectBorderColor;
		private Color _selectionColor;
		/// <summary>
		/// Clip rectangle of the current paint pass, set at the start of OnPaint and read by both
		/// CanPaint overloads.
		/// </summary>
		private Rectangle _clipedRectangle;
		/// <summary>
		/// Distance the first root is scrolled above the client top; a root at Bounds.Y -32 with
		/// ClientRectangle.Y 0 gives 32.
		/// </summary>
		private int _OffsetY;
		private bool _sorted;
		public PaintTreeCtrl()
		{
			_bkColor=Color.FromArgb(255,255,255);
			_selectBorderColor=Color.FromArgb(131,150,195);
			_selectionColor=Color.BlueViolet;
			InitializeComponent();

			// With UserPaint set, WinForms calls OnPaint for this control, so the column drawing
			// below is what appears on screen.
			this.SetStyle(ControlStyles.UserPaint,true);
			_nodes=new PaintTreeNodeCollection();
			_nodes.OnNodeAdded += new NodeAdded(_nodes_OnNodeAdded);
			_nodes.OnNodeInserted += new NodeInserted(_nodes_OnNodeInserted);
			_nodes.OnNodeGot += new NodeGot(_nodes_OnNodeGot);
			_nodes.OnNodeRemove += new NodeRemoveAt(_nodes_OnNodeRemove);
			_nodes.OnNodeClear +=new NodeClear(_nodes_OnNodeClear);
			_nodes.OnNodeCount +=new NodeCount(_nodes_OnNodeCount);
			// Runs after InitializeComponent, so it overrides the true value set there.
			ShowNodeToolTips = false;
		}

		private int _nodes_OnNodeCount()
		{
			return base.Nodes.Count;
		}

		private void _nodes_OnNodeClear()
		{
			base.Nodes.Clear();
		}

		private void _nodes_OnNodeRemove(int index)
		{
			base.Nodes.RemoveAt(index);
		}

		private TreeNode _nodes_OnNodeGot(int index)
		{
			return base.Nodes[index];
		}

		private int _nodes_OnNodeAdded(TreeNode node)
		{
			return base.Nodes.Add(node);
		}

		/// <summary>
		/// TreeNodeCollection.Insert returns nothing, so this handler reports 0 rather than the new
		/// position.
		/// </summary>
		private int _nodes_OnNodeInserted(int index, TreeNode node)
		{
			base.Nodes.Insert(index,node);
			return 0;
		}

		public bool Sorted
		{
			get {return true;}
			set {_sorted=value;}
		}
		public Color BackColor
		{
			get
			{return _bkColor;}
			set
			{_bkColor=value;}
		}
		public Color SelectionColor
		{
			get {return _selectionColor;}
			set {_selectionColor=value;}
		}
		public Color SelectBorderColor
		{
			get {return _selectBorderColor;}
			set {_selectBorderColor=value;}
		}
		/// <summary>
		/// Hides the base property. The setter invalidates the whole control so the old row's
		/// highlight is repainted; the getter yields null when the selected node is not a
		/// PaintTreeNode.
		/// </summary>
		public PaintTreeNode SelectedNode
		{
			set 
			{
				Invalidate();
				base.SelectedNode=value;
			}
			get 
			{
				return base.SelectedNode as PaintTreeNode;
			}
		}
		private int node_OnNodeAdded(TreeNode node)
		{
			return base.SelectedNode.Nodes.Add(node);
		}

		private PaintTreeNodeCollection node_OnGotNodes(PaintTreeNode node)
		{
			return node._nodes;
		}

		public PaintTreeNodeCollection Nodes
		{
			get
			{return _nodes;}
		}
		protected  override  bool DoubleBuffered
		{
			get { return true; }
			set{base.DoubleBuffered=value;}
		}
		private bool IsVisible(TreeNode node)
		{
			return true;
		}
		#region Device Context working
		/// <summary>
		/// Rectangle.Intersect returns an empty rectangle when there is no overlap, so this is
		/// false only when the intersection has both zero width and zero height.
		/// </summary>
		private bool RectIntercept(Rectangle rect1, Rectangle rect2)
		{
			Rectangle r=Rectangle.Intersect(rect1,rect2);
			if (r.Width==0 && r.Height==0)
				return false;
			return true;
		}
		private Rectangle CaculateBorder(Rectangle area)
		{
			// Same size, moved up one pixel: (10,20,50,16) becomes (10,19,50,16).
			return new Rectangle(area.Left,area.Top-1,area.Width,area.Height);
		}
		/// <summary>
		/// Column 0 starts at the node's left edge, one pixel below its top; each later column
		/// starts at the previous column's stored Right plus ident, so columns must be laid out in
		/// order 0..n. Text columns take their size from MeasureString, rounded up. Image columns
		/// are ItemHeight-2 high with width scaled to the image's aspect ratio: ItemHeight 18 and a
		/// 32x16 image give 16 high and 32 wide. The result is written back to ColumnRec.
		/// </summary>
		private Rectangle CalculateColumnRect(Graphics g,TreeNode node,int column)
		{
			PaintTreeNode pnd=node as PaintTreeNode;

			Rectangle rect=pnd.Columns[column].ColumnRec;
			SizeF size;
			if (column==0)
			{
				Rectangle nodeBodyRect=node.Bounds;
				rect.X=nodeBodyRect.Left;
				rect.Y=node.Bounds.Top+1;
			}
			else
			{
				rect.X=pnd.Columns[column-1].ColumnRec.Right+pnd.Columns[column].ident;
				rect.Y=pnd.Columns[column-1].ColumnRec.Top;
			}

			if (pnd.Columns[column].ColumnType==PaintTreeColumnType.TEXT)
			{
				size=g.MeasureString(pnd.Columns[column].ColumnText,pnd.Columns[column].ColumnFont);
				rect.Width=(int)Math.Ceiling(size.Width);
				rect.Height=(int)Math.Ceiling(size.Height);
			}
			else if (pnd.Columns[column].ColumnType==PaintTreeColumnType.IMAGE)
			{
				rect.Height=ItemHeight-2;
				if (pnd.Columns[column].image!=null)
				{
					// Integer division; with no image the width keeps the value already held in
					// ColumnRec.
					rect.Width=(rect.Height*pnd.Columns[column].image.Width)/pnd.Columns[column].image.Height;
				}
			}

			pnd.Columns[column].ColumnRec=rect;
			return rect;
		}
		/// <summary>
		/// Draws every column, then for a selected node draws a border in _selectBorderColor around
		/// each column flagged bHoverRectangle, using that column's rectangle moved up one pixel.
		/// </summary>
		private void PaintNodeColumns(Graphics g,TreeNode node, bool selected)
		{
			PaintTreeNode pnd=node as PaintTreeNode;
			int i=0;
			for(i=0; i<pnd.Columns.ColumnCount;++i)
			{
				PaintNodeColoumn(g,node,i,selected);
			}
			if (selected)
			{
                Rectangle rect = new Rectangle(0, 0, 0, 0);
				int width=0;

				for(int c=0;c<pnd.Columns.ColumnCount;++c)
				{
					Rectangle r=CalculateColumnRect(g,node,c);
					// The column CanPaint returns false only when the node's parent is collapsed,
					// which ends the border pass for that node.
					if (!CanPaint(node,c)) return;
					if (width==0)
					{
						rect.X=r.Left;
						rect.Y=r.Top;
						rect.Height=r.Height;
					}
					width+=r.Width;
					rect.Width=width;
					if (pnd.Columns[c].bHoverRectangle)
					{
					    Rectangle border = CaculateBorder(pnd.Columns[c].ColumnRec);
						TreeDrawHelper.DrawRectangle(g,border,_selectBorderColor);
						width=0;
					}
				}
			}
		}

		private void PaintColumn(Graphics g, PaintTreeColumn column, Rectangle rect)
		{
			if (column.ColumnType==PaintTreeColumnType.TEXT)
			{
				// NoWrap keeps the text on one line inside its measured rectangle.
				StringFormat format= new StringFormat();
				format.FormatFlags=StringFormatFlags.NoWrap;
				TreeDrawHelper.DrawString(g,column.ColumnFont,column.ColumnColor,rect,column.ColumnText,format);
			}
			else if (column.ColumnType==PaintTreeColumnType.IMAGE)
			{
				TreeDrawHelper.DrawImage(g,rect,column.image,false);
			}
		}
		/// <summary>
		/// Recomputes the column rectangle and fills it with the selection colour before drawing
		/// the content, so text and image sit on top of the fill.
		/// </summary>
		private void PaintNodeColoumn(Graphics g, TreeNode node,int  column,bool selected)
		{
			PaintTreeNode pnd=node as PaintTreeNode;
			string text=pnd.Columns[column].ColumnText;
			Rectangle rect=CalculateColumnRect(g,node,column);
			if (selected)
				TreeDrawHelper.FillRectangle(g,rect,_selectionColor);
			
			PaintColumn(g,pnd.Columns[column],rect);
		}
		#endregion
		#region  Device Context working 2
		/// <summary>
		/// Returns false only when the column already has a non-empty stored rectangle and the
		/// node's parent is collapsed; every other case returns true.
		/// </summary>
		private bool CanPaint(TreeNode node, int column)
		{
			PaintTreeNode pnd=node as PaintTreeNode;
			Rectangle rect=pnd.Columns[column].ColumnRec;
			if (rect.Width==0 && rect.Height==0)
			{
				DateTime timePaintBegin=DateTime.Now;
				return true;
			}
			if (node.Parent!=null)
			{
				DateTime timeCheckExpandEnd=DateTime.Now;
				if (node.Parent.IsExpanded==false) return false;
			}
			Rectangle intersectRect=Rectangle.Intersect(rect,_clipedRectangle);
			if (intersectRect.Width==0 && intersectRect.Height==0)
			{
				DateTime timeIntersectEnd=DateTime.Now;
			}
			return true;
		}

		/// <summary>
		/// False when the parent is collapsed or Bounds misses the current clip; an empty Bounds
		/// counts as paintable.
		/// </summary>
		private bool CanPaint(TreeNode node)
		{
			PaintTreeNode pnd=node as PaintTreeNode;
			Rectangle rect=pnd.Bounds;
			if (rect.Width==0 && rect.Height==0)
			{
				return true;
			}
			if (node.Parent!=null)
			{
				if (node.Parent.IsExpanded==false) return false;
			}
			Rectangle intersectRect=Rectangle.Intersect(rect,_clipedRectangle);
			if (intersectRect.Width==0 && intersectRect.Height==0)
			{
				return false;
			}
			return true;
		}
		#endregion
		/// <summary>
		/// A selected node is always drawn. Other nodes whose Bounds start at (0,0) are skipped
		/// without drawing. The glyph is drawn only for nodes that have children.
		/// </summary>
		private void PaintNode(Graphics g,TreeNode node)
		{
			if(node!=null)
			{
				bool blSelected;
				if (node==SelectedNode)
				{
					blSelected=true;
				}
				else
				{
					Rectangle lastRect=node.Bounds;
					if (lastRect.Left==0)
					{
						if (node.Bounds.Top==0) return ;
					}
					blSelected=false;
				}
				
				PaintNodeColumns(g,node,blSelected);
				if (node.Nodes.Count>0)
				{
					DrawPlusMinusImg(g,node);
				}
			}
		}
		/// <summary>
		/// An 11x11 glyph placed 15 pixels left of the node's bounds at the same top; Bounds.Left
		/// 40 gives X 25. Image 1 is used when expanded and image 0 when collapsed, matching the
		/// keys set in InitializeComponent.
		/// </summary>
		private void DrawPlusMinusImg(Graphics g,TreeNode node)
		{
			Rectangle rect=node.Bounds;
			rect.X=rect.Left-10-5;
			rect.Y=rect.Top;
			rect.Width=11;
			rect.Height=11;
			if (node.IsExpanded)
			{
				TreeDrawHelper.DrawImage(g,rect,imageList1.Images[1],false);
			}
			else
			{
				TreeDrawHelper.DrawImage(g,rect,imageList1.Images[0],false);
			}
		}
		private void PaintBackGround(Graphics g)
		{
			return ;
		}
		//
		// measure text location
		//
		private void MeasureSingleRootItem(TreeNode pnd,ref int location)
		{
			// Sets location to this node's bottom edge. For an expanded node each child is then
			// measured recursively, and each recursive call overwrites location, so the value left
			// is the bottom of the last descendant visited.
			PaintTreeNode paint_node=pnd as PaintTreeNode;
			Rectangle itemRc=paint_node.PaintTreeNodeBounds;
			location=itemRc.Top+itemRc.Height;
			if(pnd.IsExpanded)
			{

				for(int i=0;i<pnd.Nodes.Count;++i)
				{
					TreeNode child=pnd.Nodes[i];
					location+=itemRc.Height;
					MeasureSingleRootItem(pnd.Nodes[i],ref location);
				}
			}	
		}

		/// <summary>
		/// Returns 0 when there are no roots. Otherwise it measures each root in order, so size
		/// ends at the bottom of the last node measured. When the last root's last child is
		/// expanded, the last root's height is added, so size 200 with a 20-pixel root gives 220.
		/// </summary>
		public int MeasureItems()
		{
			if (Nodes.Count==0) 
				return 0;
			int size=0;
			int i=0;
			for(;i<Nodes.Count;++i)
			{
				MeasureSingleRootItem(Nodes[i],ref size);
			}
			Rectangle rtroot;

            PaintTreeNode pn = Nodes[Nodes.Count - 1] as PaintTreeNode;
			rtroot=pn.PaintTreeNodeBounds;
			int totalSize=size;
			if (Nodes.Count==0)          // no rootitem, only head-item,the head-item height is the difference value between head-item's top coornadite and  rootitem's top coordinate
				totalSize= size+rtroot.Height;
			else if (Nodes[Nodes.Count-1].LastNode!=null && Nodes[Nodes.Count-1].LastNode.IsExpanded)
			{
				//go to the endpoint
                for (; pn.LastNode != null; pn = pn.LastNode as PaintTreeNode)
                {

                }
				totalSize=rtroot.Height+size;
			}
			return totalSize; // reserve a item height margin
		}

		protected override void  OnPaint(PaintEventArgs e)
		{
			Graphics g=e.Graphics;
			Region region= new Region();
			_clipedRectangle=e.ClipRectangle;
			
			if (Nodes.Count==0) return;
			
			// Indexing Nodes[0] is safe here because an empty tree returned above.
			_OffsetY=ClientRectangle.Y-Nodes[0].Bounds.Y;


			// A partial invalidate probes the middle of each 16-pixel band; clip Y 32 with height
			// 48 probes y 40, 56 and 72. Either branch stops at the first band with no node,
			// leaving the space below the last row untouched.
			if (_clipedRectangle.Size!=ClientRectangle.Size)		// visual port
			{
				int PAINT_STEP=16;
				int y;
				TreeNode nd;
				for(y=0; y<_clipedRectangle.Height;y+=PAINT_STEP)
				{
					nd=GetNodeAt(0,y+_clipedRectangle.Y+PAINT_STEP/2);
					if (nd==null)
					{
						nd=GetNodeAt(0,y+_clipedRectangle.Y+PAINT_STEP/2);
					}
					if (nd==null) return ;
					PaintNode(g,nd);
				}
			}
			else
			{
				int PAINT_STEP=16;
				int y;
				TreeNode nd;
				for(y=0; y<_clipedRectangle.Height;y+=PAINT_STEP)
				{
					// A full repaint probes the top of each band first and retries at the band's
					// middle.
					nd=GetNodeAt(0,y+_clipedRectangle.Y);
					if (nd==null)
					{
						nd=GetNodeAt(0,y+_clipedRectangle.Y+PAINT_STEP/2);

					}
					if (nd==null) return;
					PaintNode(g,nd);
				}

			}
		}
		/// <summary>
		/// Loads the two glyph images from resources, with index 0 for collapsed and index 1 for
		/// expanded, as DrawPlusMinusImg expects.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaintTreeCtrl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "collapsed.bmp");
			this.imageList1.Images.SetKeyName(1, "expanded.bmp");
			// 
			// PaintTreeCtrl
			// 
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.LineColor = System.Drawing.Color.Black;
			this.ShowNodeToolTips = true;
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Repaints the borders drawn by PaintNodeColumns using the ColumnRec values stored at the
		/// last paint. Columns are grouped into runs that end at a bHoverRectangle column. Each run
		/// spans from its first column's left edge by the summed widths; it is moved up a pixel,
		/// widened by 2 and invalidated. With widths 30 and 40, the second flagged and Left 20, the
		/// area is X 20, width 72.
		/// </summary>
		private void InvalideNode(TreeNode node)
		{
			PaintTreeNode pnd=node as PaintTreeNode;

			int count=pnd.Columns.Count;

			// Needs at least one root node.
			_OffsetY=ClientRectangle.Y-Nodes[0].Bounds.Y;
            Rectangle lastRect = new Rectangle(0, 0, 0, 0);
			int width=0;

			for(int c=0;c<pnd.Columns.ColumnCount;++c)
			{
				Rectangle rect=pnd.Columns[c].ColumnRec;
				if (c==pnd.Columns.Count-1)
				{
					rect.Width+=1;
				}
				if (width==0)
				{
					lastRect.X=rect.Left;
					lastRect.Y=node.Bounds.Y;
					lastRect.Height=rect.Height+2;
				}
				width+=rect.Width;
				lastRect.Width=width;
				if (pnd.Columns[c].bHoverRectangle)
				{
					Rectangle border = CaculateBorder(lastRect);
					border.Width+=2;
					Invalidate(border);
					width=0;
				}
			}

		}
		/// <summary>
		/// Strict comparisons, so edge points fall outside: for rect (0,0,10,10), (0,5) is false
		/// and (5,5) is true.
		/// </summary>
		private bool PtInRect(Point pt,Rectangle rect)
		{
			if (pt.X>rect.Left && pt.X<rect.Right && pt.Y> rect.Top && pt.Y<rect.Bottom)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Like the overload above, but a run is invalidated only when the point lies inside its
		/// flagged column; otherwise its width carries into the next run.
		/// </summary>
		private void InvalideNode(TreeNode node,Point point)
		{
			PaintTreeNode pnd=node as PaintTreeNode;

			int count=pnd.Columns.Count;
            Rectangle last_rect = new Rectangle(0, 0, 0, 0);
			int width=0;

			for(int c=0;c<pnd.Columns.ColumnCount;++c)
			{
				Rectangle rect=pnd.Columns[c].ColumnRec;
				if (width==0)
				{
					last_rect.X=rect.Left;
					last_rect.Y=rect.Top;
					last_rect.Height=rect.Height;
				}
				width+=rect.Width;
				last_rect.Width=width;
				if (pnd.Columns[c].bHoverRectangle&& PtInRect(point,pnd.Columns[c].ColumnRec))
				{
					Rectangle border = CaculateBorder(last_rect);
					border.Width=border.Width;
					Invalidate(border);
					width=0;
				}
			}

		}
		/// <summary>
		/// Recomputes each image column's rectangle with a temporary Graphics, disposed at once,
		/// and invalidates it. It skips non-PaintTreeNode nodes, nodes under a collapsed parent and
		/// nodes off screen, and stops at the first image column outside the client area.
		/// </summary>
		protected virtual void InvalidateImage(TreeNode node)
		{

			PaintTreeNode pnd=node as PaintTreeNode;
			if (pnd==null) return ;

			if (node.Parent!=null && node.Parent.IsExpanded==false) return ;
			if (!RectIntercept(pnd.Bounds,ClientRectangle)) return ;
			for(int i=0;i<pnd.Columns.Count;++i)
			{
				if (pnd.Columns[i].ColumnType==PaintTreeColumnType.IMAGE)
				{
					Rectangle rect;

					using (Graphics g=this.CreateGraphics())
					{
						rect=CalculateColumnRect(g,node,i);
					}

					if (!RectIntercept(pnd.Columns[i].ColumnRec,this.ClientRectangle)) return ;
					Invalidate(rect);
				}
			}
		
		}
		/// <summary>
		/// Invalidates the stored image rectangles moved vertically by offset, without recomputing
		/// them. It then recurses into the children of an expanded node and stops at the first
		/// child outside the client area.
		/// </summary>
		private void InvalidateImage(TreeNode node,int offset)
		{

			PaintTreeNode pnd=node as PaintTreeNode;
			if (pnd==null) return ;

			if (node.Parent!=null && node.Parent.IsExpanded==false) return ;
			if (!RectIntercept(pnd.Bounds,this.ClientRectangle)) return ;
			for(int i=0;i<pnd.Columns.Count;++i)
			{
				if (pnd.Columns[i].ColumnType==PaintTreeColumnType.IMAGE)
				{
					Rectangle rect=pnd.Columns[i].ColumnRec;
					rect.Y+=offset;
					Invalidate(rect);
				}
				if (!RectIntercept(pnd.Columns[i].ColumnRec,this.ClientRectangle)) return ;
			}
			if (node.Nodes.Count>0 && node.IsExpanded)
			{
				for(int i=0;i<node.Nodes.Count;++i)
				{
					TreeNode leafNode=node.Nodes[i];
					if (node.IsExpanded==false) return ;
					if (!RectIntercept(leafNode.Bounds,this.ClientRectangle)) return ;
					InvalidateImage(leafNode,offset);
				}
			}
		}
	
		/// <summary>
		/// True when the node has an image column, false when it is collapsed without one, and true
		/// otherwise.
		/// </summary>
		private bool IsNeedPaint(PaintTreeNode paintNode)
		{
			bool hasImage=false;

			for(int i=0;i<paintNode.Columns.Count;++i)
			{
				if (paintNode.Columns[i].ColumnType==PaintTreeColumnType.IMAGE)
				{
					hasImage=true;
					break;
				}
			}
			if (hasImage) return true;
			if (!paintNode.IsExpanded)
				return false;

			foreach(TreeNode node in paintNode.Nodes)
			{
				PaintTreeNode leafPaintNode=node as PaintTreeNode;
				hasImage=IsNeedPaint(leafPaintNode);
				if (hasImage) break;
			}
			return true;
		}

		/// <summary>
		/// Returns the next node in display order: the first child if the node is expanded,
		/// otherwise the next sibling, otherwise the next sibling of the nearest ancestor that has
		/// one. It returns null for a collapsed last root or when the climb reaches the last root.
		/// </summary>
		private TreeNode GetDownNode(TreeNode curNode)
		{
			TreeNode destNode=null;
			if (curNode==Nodes[(Nodes.Count-1)] && !curNode.IsExpanded) return null;
			if (curNode.IsExpanded)
			{
				destNode=curNode.FirstNode;
			}
			else if (curNode.NextNode!=null)
			{
				destNode=curNode.NextNode;
			}
			else
			{
				TreeNode value=curNode;
				while (value.Parent!=null)
				{
					value=value.Parent;
					if (value.Parent!=null)
					{
						if (value.NextNode!=null)
						{
							return value.NextNode;
						}
					}
					else
					{
						TreeNode end=this.Nodes[this.Nodes.Count-1];
						if (value!=end )
						{
							return value.NextNode;
						}
						return null;
					}
				}
				return value.NextNode;
			}
			return destNode;
		}
		/// <summary>
		/// Disposing components also frees imageList1, which was created inside that container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
