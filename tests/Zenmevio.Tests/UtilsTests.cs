using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml;
using Xunit;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Utils.TagParser;

namespace Zenmevio.Tests
{
    public class XmlHelperTests
    {
        [Fact]
        public void Request_and_message_bodies_wrap_the_delegates_content()
        {
            StringWriter request = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(request, "7", delegate(XmlWriter w, object context)
            {
                w.WriteStartElement("contact");
                w.WriteAttributeString("id", (string)context);
                w.WriteEndElement();
            });
            // The delegate writes only the inner element and the helper wraps it in <args>. The
            // context object reaches the delegate unchanged.
            Assert.Equal("<args><contact id=\"7\" /></args>", request.ToString());

            StringWriter message = new StringWriter();
            // With a null context, the root takes the name given last. The delegate may write
            // attributes straight onto that root.
            XmlHelper.CreateXmlWriterForSipMessage(message, null, w => w.WriteAttributeString("action", "accept"), "share-content");
            Assert.Equal("<share-content action=\"accept\" />", message.ToString());
        }

        [Fact]
        public void Attribute_readers_take_missing_or_bad_values_as_no_value()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<c id=\"12\" big=\"x\" on=\"1\" off=\"false\" v=\" 2.1 \" at=\"2010-05-06 07:08:09\"/>");
            XmlNode node = doc.DocumentElement;
            Assert.Equal(12, node.ReadXmlAttributeInt32("id"));
            // "x" is not a number, so it reads as null rather than throwing. A missing attribute
            // gives the default that was passed in.
            Assert.Null(XmlHelper.ReadXmlAttributeInt32(node, "big"));
            Assert.Equal(5, XmlHelper.ReadXmlAttributeInt32(node, "none", 5));
            // "1" counts as true, and "false" counts as false.
            Assert.True(XmlHelper.ReadXmlAttributeBoolean(node, "on", false));
            Assert.False(XmlHelper.ReadXmlAttributeBoolean(node, "off", true));
            Assert.Equal(string.Empty, XmlHelper.ReadXmlAttributeString(node, "none"));
            // A null node reads as an empty string, not as an exception.
            Assert.Equal(string.Empty, XmlHelper.ReadXmlAttributeString(null, "id"));
            // The trailing true trims the value, so " 2.1 " reads as "2.1".
            Assert.Equal("2.1", XmlHelper.ReadXmlAttributeString(node, "v", true));
            Assert.Equal(new DateTime(2010, 5, 6, 7, 8, 9), XmlHelper.ReadXmlAttributeDateTime(node, "at"));
            // "id2" is missing, so the fallback enum value comes back.
            Assert.Equal(DayOfWeek.Tuesday, (DayOfWeek)XmlHelper.ReadXmlAttributeEnum(node, "id2", DayOfWeek.Tuesday));
        }

        [Fact]
        public void Settings_are_written_into_a_path_and_read_back_from_child_elements()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = XmlHelper.MakeSureChildPathExists(doc, "config/user");
            // A second call returns the same node, so the path is never created twice.
            Assert.Same(node, XmlHelper.MakeSureChildPathExists(doc, "config/user"));
            XmlHelper.SetNodeAttributeBool(node, "on", true);
            XmlHelper.SetNodeAttributeInt32(node, "n", 3);
            // Booleans are written as "1", and attributes keep the order in which they were set.
            Assert.Equal("<config><user on=\"1\" n=\"3\" /></config>", doc.OuterXml);

            XmlDocument config = new XmlDocument();
            config.LoadXml("<s><MessageOrder>1</MessageOrder><Show>True</Show><Font>Arial</Font><AutoReplies><i>a</i><i>b</i></AutoReplies></s>");
            XmlNode s = config.DocumentElement;
            // MessageOrder holds 1, which maps by number to DayOfWeek.Monday.
            Assert.Equal(DayOfWeek.Monday, XmlHelper.ReadEnum<DayOfWeek>(s, "MessageOrder"));
            Assert.True(XmlHelper.ReadBool(s, "Show"));
            Assert.Null(XmlHelper.ReadBool(s, "Missing"));
            // "Arial" is not a number, so ReadInt gives null while ReadString still returns the
            // text.
            Assert.Null(XmlHelper.ReadInt(s, "Font"));
            Assert.Equal("Arial", XmlHelper.ReadString(s, "Font"));
            // Each child element gives one array entry, in document order.
            Assert.Equal(new[] { "a", "b" }, XmlHelper.ReadStringArray(s, "AutoReplies"));
        }
    }

    public class StringHelperTests
    {
        [Fact]
        public void Text_is_escaped_for_markup_and_decoded_back()
        {
            string raw = "<a href='x'>Tom & \"Jerry\"</a>";
            string encoded = StringHelper.EncodString(raw);
            // The encoded text has no '<', and decoding returns the input exactly, quotes and
            // ampersand included.
            Assert.DoesNotContain("<", encoded);
            Assert.Equal(raw, StringHelper.DecodString(encoded));
            // null encodes to an empty string.
            Assert.Equal(string.Empty, StringHelper.EncodString(null));
        }

        [Fact]
        public void Names_are_shortened_and_input_checked()
        {
            // Past the limit, the first 3 characters are kept and "..." is added. A string exactly
            // at the limit is left as it is.
            Assert.Equal("abc...", StringHelper.GetPaddingStringEndEllipsis("abcdef", 3));
            Assert.Equal("abc", StringHelper.GetPaddingStringEndEllipsis("abc", 3));
            Assert.Equal("ab", StringHelper.getStr("abcdef", 2));
            Assert.Equal("a b c", StringHelper.ReplaceCrLfToSpace("a\r\nb\nc"));
            Assert.True(StringHelper.IsEmail("user.name@mail.example.com"));
            Assert.False(StringHelper.IsEmail("user@"));
            Assert.False(StringHelper.IsAscii("电话123"));
            // 1536 bytes is 1.5 × 1024, so "1.5KB". With false, the size is shown as a whole
            // number, so 1800000 bytes gives "2MB".
            Assert.Equal("1.5KB", StringHelper.GetFileSize(1536));
            Assert.Equal("2MB", StringHelper.GetFileSize(1800000, false));
            // Output hex is upper case, and input may be lower case. An odd number of digits
            // throws FormatException.
            Assert.Equal("0A0B", StringHelper.Hex2Str(new byte[] { 10, 11 }));
            Assert.Equal(new byte[] { 10, 11 }, StringHelper.Str2Hex("0a0b"));
            Assert.Throws<FormatException>(() => StringHelper.Str2Hex("abc"));
            // Strings compare by character value, so 'Z' (90) sorts before 'a' (97).
            Assert.True(StringHelper.ComparsionByCharValue("Z", "a") < 0);
        }

        [Fact]
        public void Typed_names_are_limited_by_bytes_with_two_for_a_chinese_character()
        {
            // Each Chinese character counts as 2 bytes: 2 × 2 + 3 = 7.
            Assert.Equal(7, ControlHelper.GetByteCount("张三ab1"));
            using (System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox())
            {
                box.Text = "张三李四abcd";
                box.SelectionStart = 0;
                box.SelectionLength = 0;
                // The text is 4 × 2 + 4 = 12 bytes. '王' would make 14, over 12, so it is refused.
                // 'e' makes 13, which fits a limit of 13.
                Assert.False(ControlHelper.CheckKeyPressValid(box, '王', 12));
                Assert.True(ControlHelper.CheckKeyPressValid(box, 'e', 13));
                box.SelectionLength = 1;
                // With the first character selected, '王' replaces '张' (2 bytes), so the total
                // stays at 12.
                Assert.True(ControlHelper.CheckKeyPressValid(box, '王', 12));
            }
        }

        [Fact]
        public void Packed_text_unpacks_to_the_same_text()
        {
            string text = "<personal nickname=\"小明\"/>";
            Assert.Equal(text, GZipHelper.DecompressString(GZipHelper.CompressString(text)));
            // null decompresses to an empty string.
            Assert.Equal(string.Empty, GZipHelper.DecompressString(null));
        }
    }

    public class TagParserTests
    {
        [Fact]
        public void Markup_parses_into_formatting_elements_and_plain_text()
        {
            TagParser parser = TagParser.Create("<FONT face=宋体 size=10.5 color=#808080>Hi <b>you</b></FONT> &lt;3<a href='http://x.example/'>link</a>", true);
            // Tags drop out of Text. With true, &lt; is decoded; with false (as on the last line),
            // it stays as written.
            Assert.Equal("Hi you <3link", parser.Text);
            // There are three top-level nodes: the font, the text after it, and the link. The bold
            // tag hangs under the font.
            Assert.Equal(3, parser.Nodes.Count);
            FontElement font = Assert.IsType<FontElement>(parser.Nodes[0]);
            Assert.Equal("宋体", font.Face);
            Assert.Equal(10.5f, font.Size);
            // #808080 gives 0x80 for each of red, green and blue.
            Assert.Equal(Color.FromArgb(0x80, 0x80, 0x80).ToArgb(), font.Color.ToArgb());
            // The font's first child is the text "Hi ", so the bold element is its next sibling.
            TagNode bold = font.FirstChild.Next;
            Assert.IsType<BoldElement>(bold);
            // GetAncestor walks up from the text inside the bold element, past the bold, to the
            // font.
            Assert.Same(font, bold.FirstChild.GetAncestor("font"));
            Assert.Equal("http://x.example/", ((HyperlinkElement)parser.Nodes[2]).Href);
            Assert.Equal("&lt;3", TagParser.Create("&lt;3", false).Text);
        }

        [Fact]
        public void Objects_keep_their_markup_and_stray_tags_are_dropped()
        {
            // The stray </i> is dropped. The unclosed font and u tags still take the trailing "x".
            TagParser parser = TagParser.Create("a</i><OBJECT ID= \"5\" TYPE = \"IMG\">[图片]</OBJECT><font color=-16777216><u>x", true);
            ObjectElement obj = Assert.IsType<ObjectElement>(parser.Nodes[1]);
            Assert.Equal(ObjectType.DirectSendImage, obj.Type);
            // The object keeps its markup verbatim, including the spaces around '='.
            Assert.Equal("<OBJECT ID= \"5\" TYPE = \"IMG\">[图片]</OBJECT>", obj.XHTML);
            FontElement font = (FontElement)parser.Nodes[2];
            // color=-16777216 is read as a signed ARGB value, and here it equals Color.Black.
            Assert.Equal(Color.Black.ToArgb(), font.Color.ToArgb());
            // A font with no size attribute still gets a positive size.
            Assert.True(font.Size > 0);
            Assert.Equal("a[图片]x", parser.Text);
            // A '<' that starts no tag is kept as text.
            Assert.Equal("1<2", TagParser.Create("1<2", true).Text);
        }
    }

    public class ZenmevioHelperTests
    {
        [Fact]
        public void Accounts_are_told_apart_by_sid_or_carrier_mobile_number()
        {
            long id;
            Assert.True(ZenmevioHelper.TryParseSidOrSelmelinMobileNo("123456789", out id));
            Assert.True(ZenmevioHelper.IsSid(id));
            // With the default number segments, 138 counts as a carrier mobile number and 130 does
            // not.
            Assert.True(ZenmevioHelper.IsSelmelinMobileNo("13800138000"));
            Assert.False(ZenmevioHelper.IsSelmelinMobileNo("13000138000"));
            Assert.False(ZenmevioHelper.TryParseSidOrSelmelinMobileNo("12a", out id));
            // The country code, spaces and dashes are stripped before parsing.
            Assert.True(ZenmevioHelper.TryParseMobileNoExtend("+86 138-0013-8000", out id));
            Assert.Equal(13800138000L, id);
        }

        [Fact]
        public void Server_number_segments_replace_the_default_ones()
        {
            string old = ZenmevioHelper.MobileNoDist;
            try
            {
                // The segments given here replace the defaults, so 130 now matches and 138 no
                // longer does.
                ZenmevioHelper.MobileNoDist = "130,131";
                Assert.True(ZenmevioHelper.IsCmccMobileNo("13000138000"));
                Assert.False(ZenmevioHelper.IsCmccMobileNo("13800138000"));
                // An empty value is ignored and the previous list stays.
                ZenmevioHelper.MobileNoDist = "";
                Assert.Equal("130,131", ZenmevioHelper.MobileNoDist);
            }
            finally
            {
                // MobileNoDist is static, so it is restored even when an assert fails.
                ZenmevioHelper.MobileNoDist = old;
            }
        }

        [Fact]
        public void Ages_count_whole_years_to_the_birthday()
        {
            DateTime now = new DateTime(2010, 6, 15);
            // Someone born on 16 June 1980 is still 29 on 15 June 2010, and turns 30 on the
            // birthday itself.
            Assert.Equal(29, ZenmevioHelper.BirthdayToAge(new DateTime(1980, 6, 16), now));
            Assert.Equal(30, ZenmevioHelper.BirthdayToAge(new DateTime(1980, 6, 15), now));
            // A birthday earlier in the same year gives age 0, which is below the minimum of 1.
            Assert.False(ZenmevioHelper.IsBirthdayValid(new DateTime(2010, 1, 1), 1, 99, now));
            Assert.Equal(30, ZenmevioHelper.BirthdayToAge(ZenmevioHelper.AgeToBirthday(30, 12, 31), DateTime.Today));
        }
    }

    public class GlobalTimerTests
    {
        [Fact]
        public void A_registered_handler_ticks_until_an_equal_delegate_unregisters_it()
        {
            int ticks = 0;
            ManualResetEvent ticked = new ManualResetEvent(false);
            EventHandler handler = delegate { Interlocked.Increment(ref ticks); ticked.Set(); };
            GlobalTimer.Register(handler, 1, TimerHandlerPriority.AboveNormal);
            GlobalTimer.Register(handler, 2);
            Assert.True(GlobalTimer.IsHandlerRegistered(handler));
            Assert.True(ticked.WaitOne(3000));
            // A new delegate built from the same target and method still unregisters the handler.
            // Matching is by delegate equality, not by reference.
            GlobalTimer.Unregister((EventHandler)Delegate.CreateDelegate(typeof(EventHandler), handler.Target, handler.Method));
            Assert.False(GlobalTimer.IsHandlerRegistered(handler));
            int after = ticks;
            // The 400 ms wait checks that no tick arrives after the handler is unregistered.
            Thread.Sleep(400);
            Assert.Equal(after, ticks);
        }
    }

    public class ClientLoggerTests
    {
        /// <summary>
        /// Keeps each record the test's own thread writes as "category|level|summary|detail|ext"
        /// (not those a connection of an earlier test still writes while it closes).
        /// </summary>
        internal class RecordingLogger : IZenmevioLogger
        {
            public readonly List<string> Lines = new List<string>();
            /// <summary>
            /// The thread is taken at construction, which happens on the test's own thread.
            /// </summary>
            readonly int _thread = Thread.CurrentThread.ManagedThreadId;
            public string LogFolder { get; set; }
            public int MaxLogNo { get; set; }
            public LogType LogType { get; set; }
            public int ThresholdLevel { get; set; }
            public bool IsLogException { get; set; }
            public bool IsLogInstall { get; set; }
            public bool IsLogLiveUpdate { get; set; }
            public bool IsLogLogin { get; set; }
            public bool IsLogGeneral { get; set; }
            public bool IsLogSipc { get; set; }
            public bool IsLogConnection { get; set; }
            public bool IsLogBiz { get; set; }

            public void WriteLine(string category, int infoLevel, string summary, string detail, string ext)
            {
                if (Thread.CurrentThread.ManagedThreadId == _thread)
                    Lines.Add(string.Join("|", category, infoLevel.ToString(), summary, detail, ext));
            }
        }

        [Fact]
        public void Records_go_to_the_logger_by_category_and_level()
        {
            IZenmevioLogger old = ClientLogger.Logger;
            RecordingLogger logger = new RecordingLogger();
            ClientLogger.Logger = logger;
            try
            {
                ClientLogger.WriteGeneral("s");
                ClientLogger.WriteBizOperation("b", "d", ClientLogLevel.Error);
                ClientLogger.WriteConnection("c", 0, "t", "full");
                ClientLogger.WriteLogin("m", 99, "e", 2);
                ClientLogger.WriteException("x", new InvalidOperationException("boom"));
            }
            finally
            {
                // The logger is put back in finally, so later tests never write into this
                // recorder.
                ClientLogger.Logger = old;
            }
            // ClientLogLevel.Error is recorded as level 20. Missing detail and ext become empty
            // fields.
            Assert.Equal("General|0|s||", logger.Lines[0]);
            Assert.Equal("Biz|20|b|d|", logger.Lines[1]);
            Assert.Equal("Connection|0|c|t|full", logger.Lines[2]);
            Assert.Equal("LogIn|99|m|e|", logger.Lines[3]);
            Assert.StartsWith("Exception|20|x|System.InvalidOperationException: boom", logger.Lines[4]);
        }
    }

    public class ShellAndPathTests
    {
        [Fact]
        public void The_credential_of_the_urls_domain_is_added_once()
        {
            Dictionary<string, string> credentials = new Dictionary<string, string> { { "portal.example", "a b" } };
            // The credential is matched by domain, and a www host matches too. It is added with
            // '&' after an existing query and with '?' otherwise. The space is escaped as %20.
            Assert.Equal("http://www.portal.example/p?x=1&c=a%20b", ShellHelper.ParseUrl("http://www.portal.example/p?x=1", credentials));
            Assert.Equal("http://portal.example/p?c=a%20b", ShellHelper.ParseUrl("http://portal.example/p", credentials));
            // A url that already carries c is left alone. A null dictionary returns the url
            // unchanged.
            Assert.Equal("http://portal.example/p?c=z", ShellHelper.ParseUrl("http://portal.example/p?c=z", credentials));
            Assert.Equal("http://other.example/", ShellHelper.ParseUrl("http://other.example/", credentials));
            Assert.Equal("http://portal.example/", ShellHelper.ParseUrl("http://portal.example/", null));
        }

        [Fact]
        public void Environment_variables_of_paths_are_expanded()
        {
            string path = FilePathHelper.GetPathWithEnvVar("%AppData%\\Zenmevio\\Log");
            Assert.DoesNotContain("%", path);
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), path);
            Assert.EndsWith("Zenmevio" + Path.DirectorySeparatorChar + "Log", path);
            // Unknown variables are left in place.
            Assert.Equal("%NO_SUCH_VARIABLE_X%", FilePathHelper.GetPathWithEnvVar("%NO_SUCH_VARIABLE_X%"));
        }

        [Fact]
        public void A_collection_refresh_sorts_new_items_into_update_add_and_delete()
        {
            // Keys 1 and 3 are missing from the new items, so they go to delete. Key 2 goes to
            // update, keeping the first of its two entries ("b"). Key 4 is new, so it goes to add.
            var result = CollectionHelper.RefreshCollection(new[] { 1, 2, 3 },
                new[] { new KeyValuePair<int, string>(2, "b"), new KeyValuePair<int, string>(4, "d"), new KeyValuePair<int, string>(2, "x") }, true);
            Assert.Equal(new[] { 1, 3 }, result.ToDelete);
            Assert.Equal("b", Assert.Single(result.ToUpdate).Value);
            Assert.Equal(4, Assert.Single(result.ToAdd).Key);
            // With false, missing keys are not deleted.
            Assert.Empty(CollectionHelper.RefreshCollection(new[] { 1 }, new KeyValuePair<int, string>[0], false).ToDelete);
        }

        [Fact]
        public void Names_spell_by_the_initials_of_their_characters()
        {
            // Chinese characters give their initials and Latin letters are lower-cased. Digits are
            // kept and the space is dropped.
            Assert.Equal("zsli4h", SpellHelper.MakeSpellCode("张三Li 4号", SpellOptions.Abbreviated));
            Assert.Equal(string.Empty, SpellHelper.MakeSpellCode(null, SpellOptions.Full));
        }

        [Fact]
        public void Dropped_text_is_told_from_a_chat_drag()
        {
            string text;
            // Plain text is not a chat drag, so the call returns false but still hands the text
            // back.
            Assert.False(Zenmevio.Client.Utils.ZenmevioDragDropHelper.DragDropHelper.GetDragDropText("plain", out text));
            Assert.Equal("plain", text);
        }

        [Fact]
        public void Remembered_passwords_are_stored_protected_and_read_back()
        {
            string stored = SecurityHelper.EncryptPassword("pa55word");
            Assert.DoesNotContain("pa55word", stored);
            Assert.Equal("pa55word", SecurityHelper.DecryptPassword(stored));
            // An empty password stays empty. A string not made by EncryptPassword throws on
            // decrypt.
            Assert.Equal(string.Empty, SecurityHelper.EncryptPassword(string.Empty));
            Assert.ThrowsAny<Exception>(() => SecurityHelper.DecryptPassword("bm12NPZke5UdG0ZrJX=="));
        }

        [Fact]
        public void Stored_hotkeys_read_as_modifiers_and_key()
        {
            // The packed value reads back as "Ctrl+Alt+A", while 3 on its own is not a valid
            // hotkey.
            Zenmevio.Client.Utils.Win32.HotKey key = new Zenmevio.Client.Utils.Win32.HotKey(0x00410003);
            Assert.True(key.IsValid);
            Assert.Equal("Ctrl+Alt+A", key.ToString());
            Assert.False(new Zenmevio.Client.Utils.Win32.HotKey(3).IsValid);
        }

        [Fact]
        public void Enums_are_read_from_numbers_with_a_fallback()
        {
            // 3 is read as File | CategoryFile. 8 is taken as no valid value and falls back to
            // None.
            Assert.Equal(LogType.File | LogType.CategoryFile, EnumHelper.Int32ToEnum(3, LogType.None));
            Assert.Equal(LogType.None, EnumHelper.Int32ToEnum(8, LogType.None));
            Assert.Equal(DayOfWeek.Friday, EnumHelper.IntStrToEnum<DayOfWeek>("5"));
            // Input that is not a number gives Sunday, the zero value of DayOfWeek.
            Assert.Equal(DayOfWeek.Sunday, EnumHelper.IntStrToEnum<DayOfWeek>("x"));
        }
    }

    public class ImageUtilsTests
    {
        [Fact]
        public void Square_thumbnails_and_slices_have_the_asked_size()
        {
            using (Bitmap source = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(source))
                {
                    g.Clear(Color.Red);
                }
                using (Image thumb = ImageHelper.GetSquareThumbnailImage(source, 16))
                {
                    // A 40×20 source still gives a 16×16 square.
                    Assert.Equal(new Size(16, 16), thumb.Size);
                }
                using (Image slice = ImageHelper.GetSlicedImage(source, 5, 5, 10, 8))
                {
                    Assert.Equal(new Size(10, 8), slice.Size);
                    // Pixel (3,3) of the slice lies inside the red source.
                    Assert.Equal(Color.Red.ToArgb(), ((Bitmap)slice).GetPixel(3, 3).ToArgb());
                }
            }
        }

        [Fact]
        public void A_square_picture_keeps_its_ratio_in_a_wide_thumbnail()
        {
            using (Bitmap source = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(source))
                {
                    g.Clear(Color.Red);
                }
                // Keeping its ratio, the 20×20 source fills the middle 20×20 of a 40×20 thumbnail.
                // That leaves 10 px on each side transparent, so (3,10) is clear and (20,10) is
                // red.
                using (Bitmap thumb = (Bitmap)ImageHelper.GetThumbnailImage(source, 40, 20, true))
                {
                    Assert.Equal(new Size(40, 20), thumb.Size);
                    Assert.Equal(0, thumb.GetPixel(3, 10).A);
                    Assert.Equal(Color.Red.ToArgb(), thumb.GetPixel(20, 10).ToArgb());
                }
            }
        }

        [Fact]
        public void Colors_convert_to_hsl_and_back()
        {
            RGB rgb = new RGB(Color.FromArgb(200, 100, 50));
            HSL hsl = new HSL();
            Zenmevio.Client.Utils.ColorConverter.RGB2HSL(rgb, hsl);
            // For RGB(200,100,50), max is 200 and min is 50. Hue = 60 × (100 − 50) / 150 = 20.
            Assert.Equal(20, hsl.Hue);
            RGB back = new RGB();
            Zenmevio.Client.Utils.ColorConverter.HSL2RGB(hsl, back);
            // Rounding through HSL allows ±1 on each channel.
            Assert.InRange(back.Red, 199, 201);
            Assert.InRange(back.Green, 99, 101);
            Assert.InRange(back.Blue, 49, 51);
        }

        [Fact]
        public void Alpha_is_set_only_inside_the_given_regions()
        {
            // A 24bpp source has no alpha. The result is 120 inside the rectangle and 255 outside
            // it.
            Bitmap image = new Bitmap(10, 10, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Bitmap result = DrawHelper.AlphaRegionOfImage(image, new[] { new Rectangle(0, 0, 5, 5) }, 120);
            Assert.Equal(120, result.GetPixel(2, 2).A);
            Assert.Equal(255, result.GetPixel(7, 7).A);
            result.Dispose();
        }
    }
}
