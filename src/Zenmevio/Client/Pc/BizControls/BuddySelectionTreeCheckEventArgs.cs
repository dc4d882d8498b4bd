/*
 * Carries a tree node and a check state together as event data, both fixed at construction and
 * exposed read-only; the node may be any PaintTreeNode, group or buddy.
 */
using System;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    public class BuddySelectionTreeCheckEventArgs:EventArgs
    {
        private PaintTreeNode _node;
        private CheckState _state;
        public BuddySelectionTreeCheckEventArgs(PaintTreeNode node,CheckState state)
        {
            _node = node;
            _state = state;
        }
        public PaintTreeNode Node
        {
            get
            {
                return _node;
            }
        }
        public CheckState CheckState
        {
            get
            {
                return _state;
            }
        }
    }
}
