/*
 * Tests the tree_widget control, its generic tree and iterators, and a notify window from the
 * client's business controls. Items are added with insert, ordered with sort_children, and laid
 * out by relayout or a paint. Assertions then read their bounds, hit-test results, selection and
 * drag callbacks. Layout values come from the widget itself: in list mode rows are 20 pixels high,
 * and icon mode uses the 70-by-50 Tile items. The Ctrl test changes the static key-state table of
 * the Windows Forms X11 backend and clears it in finally.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using std;
using Xunit;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.BizControls.NotifyWindows;

namespace Zenmevio.Tests
{
    [Collection("Theme")]
    public class BizControlsTests
    {
        private class Item : tree_widget.item_type
        {
            /// <summary>
            /// Sets the shown text and the context to the same name. Assertions read the order back
            /// through text.
            /// </summary>
            public Item(string name)
            {
                text = name;
                context = name;
            }
        }

        /// <summary>Orders items by the first letter of their text only.</summary>
        private class ByFirstLetter : IComparer<tree_widget.item_type>
        {
            public int Compare(tree_widget.item_type x, tree_widget.item_type y)
            {
                // Only the first character is compared, so items such as "a1" and "a2" compare
                // equal. Tests rely on this to check that equal items keep their order.
                return x.text[0].CompareTo(y.text[0]);
            }
        }

        private static tree_widget NewTree()
        {
            tree_widget tree = new tree_widget();
            tree.Size = new Size(200, 400);
            return tree;
        }

        private static List<string> Children(tree_widget tree, tree<tree_widget.item_type>.iterator parent)
        {
            List<string> names = new List<string>();
            // Walks from the parent's first child through next_sibling until the end iterator,
            // without going into the children's own children.
            for (tree<tree_widget.item_type>.iterator it = tree.first_child(parent); !it.is_end; it = tree.next_sibling(it))
                names.Add(it.data.text);
            return names;
        }

        private static List<string> TopLevel(tree_widget tree)
        {
            List<string> names = new List<string>();
            for (tree<tree_widget.item_type>.iterator it = tree.first_item; !it.is_end; it = tree.next_sibling(it))
                names.Add(it.data.text);
            return names;
        }

        [Fact]
        public void SortingAGroupOrdersItsMembersAndLeavesTheOtherLevelsAlone()
        {
            tree_widget tree = NewTree();
            tree<tree_widget.item_type>.iterator friends = tree.insert(new Item("friends"), false);
            tree.insert(new Item("b-colleagues"), false);
            tree.insert(new Item("zoe"), friends, false);
            tree.insert(new Item("anna"), friends, false);
            tree.insert(new Item("mia"), friends, false);

            // Sorting the friends group turns zoe, anna, mia into anna, mia, zoe. The top level
            // stays friends, b-colleagues, though sorting it would put b-colleagues first.
            tree.sort_children(friends, new ByFirstLetter(), true);

            Assert.Equal(new[] { "anna", "mia", "zoe" }, Children(tree, friends));
            Assert.Equal(new[] { "friends", "b-colleagues" }, TopLevel(tree));
        }

        [Fact]
        public void SortKeepsTheInsertionOrderOfItemsThatCompareEqual()
        {
            tree_widget tree = NewTree();
            foreach (string name in new[] { "b2", "a1", "b1", "a2" })
                tree.insert(new Item(name), false);

            // Passing null sorts the top level. Grouped by first letter, a1 and a2 keep their
            // order, then b2 and b1 keep theirs, giving a1, a2, b2, b1.
            tree.sort_children(null, new ByFirstLetter(), false);

            Assert.Equal(new[] { "a1", "a2", "b2", "b1" }, TopLevel(tree));
        }

        [Fact]
        public void EraseReturnsTheItemAfterTheSubtreeAndDropsItFromSelection()
        {
            tree_widget tree = NewTree();
            tree<tree_widget.item_type>.iterator group = tree.insert(new Item("group"), false);
            tree<tree_widget.item_type>.iterator member = tree.insert(new Item("member"), group, false);
            tree<tree_widget.item_type>.iterator next = tree.insert(new Item("next"), false);
            tree.add_selected_item(member, false);

            // Erasing group also removes member, which was selected. The returned iterator points
            // at next, leaving one item and no selection.
            tree<tree_widget.item_type>.iterator after = tree.erase(group, true);

            Assert.True(tree_widget.is_equal(after, next));
            Assert.Empty(tree.selected_items);
            Assert.Equal(1, tree.item_count);
        }

        [Fact]
        public void IncrementPastTheLastChildOfAGroupReachesTheNextGroup()
        {
            tree<string> t = new tree<string>();
            tree<string>.iterator first = t.append_child(t.root, "first");
            t.append_child(first, "a");
            tree<string>.iterator last = t.append_child(first, "b");
            tree<string>.iterator second = t.append_child(t.root, "second");

            // Incrementing goes depth first: past b, the last child of first, it reaches second.
            // Since second has no children or siblings, the next step reaches the end.
            last++;

            Assert.True(last.is_equal(second));
            second++;
            Assert.True(second.is_end);
        }

        private class PaintedTree : tree_widget
        {
            public void PaintOnce()
            {
                using (Bitmap bmp = new Bitmap(200, 400))
                using (Graphics g = Graphics.FromImage(bmp))
                    OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, 200, 400)));
            }
        }

        /// <summary>
        /// The buddy list moves a buddy into another group (clear frequency) by adding and sorting
        /// without a repaint: the next paint shows him.
        /// </summary>
        [Fact]
        public void AnItemAddedAndSortedWithoutRepaintIsLaidOutAtTheNextPaint()
        {
            PaintedTree tree = new PaintedTree();
            tree.Size = new Size(200, 400);
            tree.insert(new Item("frequent"), false);
            tree<tree_widget.item_type>.iterator rare = tree.insert(new Item("rare"), false);
            // After this relayout, frequent is at 0 and rare at 20. bob is then inserted and
            // sorted without a relayout.
            tree.relayout();

            tree<tree_widget.item_type>.iterator bob = tree.insert(new Item("bob"), rare, false);
            tree.sort_children(rare, new ByFirstLetter(), false);
            tree.PaintOnce();

            // If the paint laid bob out under rare at 40, the point at height 45 falls inside
            // bob's 20-pixel row.
            Assert.True(tree_widget.is_equal(tree.item_at(new Point(5, 45)), bob));
        }

        [Fact]
        public void ACollapsedGroupHidesItsMembersFromLayoutAndHitTest()
        {
            tree_widget tree = NewTree();
            tree<tree_widget.item_type>.iterator group = tree.insert(new Item("group"), false);
            tree<tree_widget.item_type>.iterator member = tree.insert(new Item("member"), group, false);
            tree<tree_widget.item_type>.iterator other = tree.insert(new Item("other"), false);
            tree.relayout();
            // Rows are 20 high: group at 0, member at 20 and other at 40.
            Assert.Equal(20, member.data.bounds.Top);
            Assert.Equal(40, other.data.bounds.Top);

            // Collapsing the group lays the items out again without a relayout call. other moves
            // up to 20, so the point at height 25 now hits other rather than the hidden member.
            group.data.expand = false;

            Assert.Equal(20, other.data.bounds.Top);
            Assert.True(tree_widget.is_equal(tree.item_at(new Point(5, 25)), other));
        }

        [Fact]
        public void AnExpandChangingHandlerCanKeepAGroupOpen()
        {
            tree_widget tree = NewTree();
            tree<tree_widget.item_type>.iterator group = tree.insert(new Item("group"), false);
            // The handler cancels every expand change, so the next line's collapse must leave the
            // group expanded.
            group.data.OnExpandChanging += delegate(object sender, bool fExpanding, System.ComponentModel.CancelEventArgs args) { args.Cancel = true; };

            group.data.expand = false;

            Assert.True(group.data.expand);
        }

        [Fact]
        public void APreAddSelectedItemHandlerCanRefuseTheSelection()
        {
            tree_widget tree = NewTree();
            tree<tree_widget.item_type>.iterator a = tree.insert(new Item("a"), false);
            tree<tree_widget.item_type>.iterator b = tree.insert(new Item("b"), false);
            tree.PreAddSelectedItem += delegate(object sender, cancel_event_args_t<tree<tree_widget.item_type>.iterator> args)
            {
                // The handler cancels as soon as one item is selected. Selecting a succeeds and
                // returns true, while b is refused with false.
                args.Cancel = tree.selected_items.Count >= 1;
            };

            Assert.True(tree.add_selected_item(a, false));
            Assert.False(tree.add_selected_item(b, false));
            Assert.Single(tree.selected_items);
        }

        [Fact]
        public void IconModeSetsFixedWidthItemsSideBySideAndWraps()
        {
            tree_widget tree = NewTree();
            // With multiline_single, items are 70 wide and 50 high from Tile. In the 200-wide
            // tree, a third item at x 140 would end at 210, so each row holds two and the third
            // starts at y 50.
            tree.DisplayMode = TreeDisplayMode.multiline_single;
            List<tree<tree_widget.item_type>.iterator> tiles = new List<tree<tree_widget.item_type>.iterator>();
            for (int i = 0; i < 4; i++)
                tiles.Add(tree.insert(new Tile(), false));

            tree.relayout();

            Assert.Equal(new Point(0, 0), tiles[0].data.bounds.Location);
            Assert.Equal(new Point(70, 0), tiles[1].data.bounds.Location);
            Assert.Equal(new Point(0, 50), tiles[2].data.bounds.Location);
            Assert.Equal(new Point(70, 50), tiles[3].data.bounds.Location);
        }

        private class DraggedTree : tree_widget
        {
            public int dragged;

            /// <summary>
            /// A press at y is a mouse down and up at x 5. With move set, a move 20 pixels lower in
            /// between starts a drag.
            /// </summary>
            public void Press(int y, bool move)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0));
                if (move)
                    OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 5, y + 20, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0));
            }

            protected override void OnPreDragItem(dragging_data data, ref bool fCancel)
            {
                // Records how many items the drag would take, then cancels it so no drag runs.
                dragged = data.dragging_items.Count;
                fCancel = true;
            }
        }

        /// <summary>
        /// With Ctrl held, a press on one of the selected rows and a drag take them all; a
        /// Ctrl-click without a drag takes its row in or out.
        /// </summary>
        [Fact]
        public void CtrlHeldThroughAPressAndADragTakesEverySelectedRow()
        {
            DraggedTree tree = new DraggedTree();
            tree.Size = new Size(200, 400);
            tree.multi_select = true;
            tree<tree_widget.item_type>.iterator bob = tree.insert(new Item("bob"), false);
            tree.insert(new Item("carol"), false);
            tree.relayout();
            // Mono's X11 keyboard state, as a held Ctrl key leaves it
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The table is indexed by Keys values. Writing 0x80 at ControlKey makes the control
            // read Ctrl as held until the finally block writes 0 back.
            byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            // Without Ctrl, a press on bob's row at 5 selects bob alone.
            tree.Press(5, false);
            keys[(int)Keys.ControlKey] = 0x80;
            try
            {
                // With Ctrl held, a click on carol's row at 25 adds her. The press and drag on bob
                // then takes both selected rows, and a last Ctrl-click on carol takes her out
                // again.
                tree.Press(25, false);
                tree.Press(5, true);
                tree.Press(25, false);
            }
            finally
            {
                keys[(int)Keys.ControlKey] = 0;
            }

            // The drag counted two items, and only bob is still selected.
            Assert.Equal(2, tree.dragged);
            Assert.Single(tree.selected_items);
            Assert.True(tree_widget.is_equal(tree.selected_items[0], bob));
        }

        /// <summary>A notice is shown, starting at the bottom-right corner of the working area.</summary>
        [Fact]
        public void ANoticeIsShownAtTheBottomRightOfTheWorkingArea()
        {
            NotifyWindowContent content = new NotifyWindowContent();
            content.BackgroundImage = new Bitmap(200, 100);
            using (NotifyWindow notice = new NotifyWindow(content))
            {
                // Adding the notice to NotifyWindowManager shows it. The window stays in its using
                // block so it is disposed afterwards.
                NotifyWindowManager.Add(notice);

                Rectangle area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                Assert.True(notice.Visible);
                // The notice must be visible with its top edge at the working area's bottom. Its
                // left edge must be RealWidth plus one pixel in from the right edge.
                Assert.Equal(new Point(area.Right - notice.RealWidth - 1, area.Bottom), notice.Location);
            }
        }

        private class Tile : tree_widget.item_type
        {
            /// <summary>
            /// A fixed 70-by-50 size gives the icon-mode test known positions: 0 and 70 across, and
            /// 0 and 50 down.
            /// </summary>
            public override int width { get { return 70; } }
            public override int height { get { return 50; } }
        }
    }
}
