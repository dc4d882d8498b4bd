/*
 * Tests a message picture object and a tab control. The picture tests turn a bitmap into XML and
 * read it back through both the editor's tag parser and the message-object reader. They also
 * compare a small blank bitmap with one full of random pixels against the encoded-size limit, and
 * save to a file whose extension picks the format. The tab control test adds pages, checks each
 * tab's left offset, counts selection events and watches the resize event.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using WelreTia;
using Xunit;
using Zenmevio.Client.Pc;
using Zenmevio.Utils.TagParser;

namespace Zenmevio.Tests
{
    public class DirectSendImageTests
    {
        [Fact]
        public void A_picture_goes_into_a_message_as_an_IMG_object_that_carries_its_id()
        {
            using (Bitmap bitmap = new Bitmap(8, 8))
            {
                // The first argument is null because these tests only need the bitmap.
                DirectSendImage image = new DirectSendImage(null, bitmap);
                string xml = image.ToXmlString();

                // The editor finds it as a direct-send image and the receiver reads the id back.
                TagParser parser = TagParser.Create("a" + xml, true);
                // The text "a" before the XML becomes node 0, so the picture object is node 1.
                Assert.Equal(ObjectType.DirectSendImage, Assert.IsType<ObjectElement>(parser.Nodes[1]).Type);
                MessageObject received = MessageObject.FromXML(xml);
                Assert.Equal(MessageObjectType.IMG, received.Type);
                Assert.Equal(image.Id, received.Attributes["ID"]);
                // The editor compares ids upper-cased, so a new id is upper case already.
                Assert.Equal(image.Id.ToUpperInvariant(), image.Id);
                // A new id carries a .JPG ending whatever the source bitmap was.
                Assert.EndsWith(".JPG", image.Id);
            }
        }

        [Fact]
        public void Only_pictures_up_to_one_megabyte_once_encoded_pass_the_size_check()
        {
            using (Bitmap small = new Bitmap(16, 16))
            using (Bitmap noise = new Bitmap(2000, 2000, PixelFormat.Format24bppRgb))
            {
                BitmapData data = noise.LockBits(new Rectangle(0, 0, 2000, 2000), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                // The buffer uses Stride rather than width times 3, so row padding is covered;
                // here 2000 * 3 = 6000 is already a multiple of 4.
                byte[] bytes = new byte[data.Stride * data.Height];
                // The fixed seed 7 gives the same noise on every run.
                new Random(7).NextBytes(bytes);
                Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
                // The bits must be unlocked before the bitmap is encoded by the size check.
                noise.UnlockBits(data);

                Assert.True(DirectSendImage.CheckImageFileSize(small));
                Assert.False(DirectSendImage.CheckImageFileSize(noise));
            }
            // A null picture is refused with ArgumentNullException rather than returning false.
            Assert.Throws<ArgumentNullException>(() => DirectSendImage.CheckImageFileSize(null));
        }

        [Fact]
        public void Save_writes_the_format_the_path_names_and_a_placeholder_has_nothing_to_save()
        {
            // The ".gif" extension is what the saved file's format is checked against, and the
            // random name keeps parallel runs apart.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gif");
            try
            {
                using (Bitmap bitmap = new Bitmap(4, 4))
                {
                    new DirectSendImage(null, bitmap).Save(path);
                }
                // Image.FromFile keeps the file locked until disposed, so this block closes before
                // the delete in finally.
                using (Image read = Image.FromFile(path))
                {
                    Assert.Equal(ImageFormat.Gif.Guid, read.RawFormat.Guid);
                }
            }
            finally
            {
                File.Delete(path);
            }
            // A placeholder is built from an id string with no bitmap, so Save throws even though
            // the path is free again.
            DirectSendImage placeHolder = new DirectSendImage(null, "ABC.JPG") { IsPlaceHolder = true };
            Assert.Throws<InvalidOperationException>(() => placeHolder.Save(path));
        }
    }

    public class TabControlExTests
    {
        [Fact]
        public void Tabs_are_laid_out_from_the_start_position_and_SelectTab_changes_the_page_once()
        {
            using (Bitmap icon = new Bitmap(16, 16))
            using (TabControlEx tabs = new TabControlEx())
            {
                tabs.TabStartPos = 5;
                // With TabStartPos 5 and SpaceFix 3, the first tab starts at 5 and each next tab
                // at previous left + width + 3; a 60-wide first tab puts the second at 68.
                tabs.SpaceFix = 3;
                TabPageEx first = new TabPageEx(new TabStyle3D(icon));
                TabPageEx second = new TabPageEx(new TabStyle3D(icon));
                tabs.TabPageExList.Add(first);
                tabs.TabPageExList.Add(second);
                // Adding a page already in the list is ignored, so the count stays 2.
                tabs.TabPageExList.Add(first);

                Assert.Equal(2, tabs.TabPageExList.Count);
                Assert.Equal(5, first.TabLeftFix);
                Assert.Equal(5 + first.TabStyleEx.TabRectangle.Width + 3, second.TabLeftFix);

                int changes = 0;
                // The handler is attached after the pages are added, so only the SelectTab calls
                // are counted.
                tabs.SelectedTabChange += delegate { changes++; };
                tabs.SelectTab(1);
                // Selecting the index that is already selected raises no event, which is why
                // changes ends at 1.
                tabs.SelectTab(1);
                Assert.Same(second, tabs.SelectedTagePageEx);
                Assert.Equal(1, changes);

                Size renewed = Size.Empty;
                // eventRenewSize passes the control's new size when Size is set.
                tabs.eventRenewSize += delegate(Size size) { renewed = size; };
                tabs.Size = new Size(200, 120);
                Assert.Equal(new Size(200, 120), renewed);
            }
        }
    }
}
