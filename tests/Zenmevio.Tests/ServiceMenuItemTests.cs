using System;
using Xunit;
using Zenmevio.Client.Pc;

namespace Zenmevio.Tests
{
    public class ServiceMenuItemTests
    {
        [Fact]
        public void The_last_item_made_for_a_service_is_the_one_its_status_change_renames()
        {
            // The service menu makes the bind entry first and the subscribe entry last for each
            // service id; MainForm renames Items[id] when the service's status changes.
            string id = "svc-" + Guid.NewGuid().ToString("N");
            TagedToolStripMenuItem bind = new TagedToolStripMenuItem(id, "bind", null, null);
            TagedToolStripMenuItem subscribe = new TagedToolStripMenuItem(id, "开通X...", null, null);
            TagedToolStripMenuItem other = new TagedToolStripMenuItem(id + "-other", "开通Y...", null, null);

            Assert.Same(subscribe, TagedToolStripMenuItem.Items[id]);
            Assert.Same(other, TagedToolStripMenuItem.Items[id + "-other"]);
            Assert.Equal(id, bind.Tag);
            Assert.Equal(id, ((System.Windows.Forms.ToolStripItem)subscribe).Tag);
        }
    }
}
