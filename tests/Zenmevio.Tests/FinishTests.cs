using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using WelreTia;
using Xunit;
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
                DirectSendImage image = new DirectSendImage(null, bitmap);
                string xml = image.ToXmlString();

                // The editor finds it as a direct-send image and the receiver reads the id back.
                TagParser parser = TagParser.Create("a" + xml, true);
                Assert.Equal(ObjectType.DirectSendImage, Assert.IsType<ObjectElement>(parser.Nodes[1]).Type);
                MessageObject received = MessageObject.FromXML(xml);
                Assert.Equal(MessageObjectType.IMG, received.Type);
                Assert.Equal(image.Id, received.Attributes["ID"]);
                // The editor compares ids upper-cased, so a new id is upper case already.
                Assert.Equal(image.Id.ToUpperInvariant(), image.Id);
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
                byte[] bytes = new byte[data.Stride * data.Height];
                new Random(7).NextBytes(bytes);
                Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
                noise.UnlockBits(data);

                Assert.True(DirectSendImage.CheckImageFileSize(small));
                Assert.False(DirectSendImage.CheckImageFileSize(noise));
            }
            Assert.Throws<ArgumentNullException>(() => DirectSendImage.CheckImageFileSize(null));
        }

        [Fact]
        public void Save_writes_the_format_the_path_names_and_a_placeholder_has_nothing_to_save()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gif");
            try
            {
                using (Bitmap bitmap = new Bitmap(4, 4))
                {
                    new DirectSendImage(null, bitmap).Save(path);
                }
                using (Image read = Image.FromFile(path))
                {
                    Assert.Equal(ImageFormat.Gif.Guid, read.RawFormat.Guid);
                }
            }
            finally
            {
                File.Delete(path);
            }
            DirectSendImage placeHolder = new DirectSendImage(null, "ABC.JPG") { IsPlaceHolder = true };
            Assert.Throws<InvalidOperationException>(() => placeHolder.Save(path));
        }
    }
}
