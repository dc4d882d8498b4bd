/*
 * Checks two buddy-list widgets without signing in. The image lists stored as resources of the
 * contact list and the history form must load 2 and 16 images. A tree_widget with a tall scroll
 * area, shown in a form and shrunk to zero size and back, must keep its horizontal scroll at 0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The signed-in main window and what the jobs of its status menu rest on.
    /// </summary>
    public class MainWindowJobTests
    {
        [Fact]
        public void Buddy_list_image_lists_load_their_images_from_the_resources()
        {
            ImageList tree = new ImageList();
            tree.ImageStream = (ImageListStreamer)new ComponentResourceManager(typeof(Zenmevio.Client.Pc.UIContactList.ContactListControl)).GetObject("imageListTree.ImageStream");
            Assert.Equal(2, tree.Images.Count);
            // Setting a key name on index 1 shows the second image can be addressed.
            tree.Images.SetKeyName(1, "second");
            ImageList history = new ImageList();
            history.ImageStream = (ImageListStreamer)new ComponentResourceManager(typeof(Zenmevio.Client.Pc.MessageHistory2.HistoryManageForm)).GetObject("imageList.ImageStream");
            Assert.Equal(16, history.Images.Count);
        }

        [Fact]
        public void A_long_buddy_tree_can_be_resized_to_nothing_and_back()
        {
            using (Form host = new Form())
            {
                tree_widget tree = new tree_widget();
                host.Controls.Add(tree);
                host.Show();
                // A 500-pixel-high scroll area in a 100-pixel view makes the tree scroll. DoEvents
                // lets layout settle before the scroll position is read.
                tree.AutoScrollMinSize = new Size(1, 500);
                tree.Size = new Size(100, 100);
                tree.Size = new Size(0, 0);
                tree.Size = new Size(100, 100);
                Application.DoEvents();
                Assert.Equal(0, tree.HorizontalScroll.Value);
            }
        }
    }
}
