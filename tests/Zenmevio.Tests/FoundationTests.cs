/*
 * Covers client foundations that need no server: the presence icon tables and the online span of
 * MainPresence, the loader that maps dotted resource names onto files under ResourcesDir, parsing
 * and comparing IicUri values, and region code translation. ResourceLoaderTests and
 * ShippedDataTests both reassign the static ZenmevioResources.ResourcesDir, so they share the
 * "ResourcesDir" collection, which keeps xUnit from running them at the same time. Each restores
 * the previous directory in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;
using Zenmevio.Client;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Common.PersonalInfo;

namespace Zenmevio.Tests
{
    public class PresenceIconTests
    {
        [Fact]
        public void Presence_icon_tables_load_and_fall_back_to_the_sms_icon()
        {
            // Every (presence, client type) pair is registered once; a repeated key would fail
            // the type initializer.
            ZenmevioPresenceIconsEx icons = ZenmevioPresenceIconsEx.Instance;
            // On PC, Busy and DoNotDisturb share one image object, while Away has its own.
            Image busy = icons[MainPresence.Busy, ClientTypeCategory.PC];
            Assert.NotNull(busy);
            Assert.Same(busy, icons[MainPresence.DoNotDisturb, ClientTypeCategory.PC]);
            Assert.NotSame(busy, icons[MainPresence.Away, ClientTypeCategory.PC]);
            // The Email client type has no online icon of its own and gets the very image stored
            // for SmsOnline with no client type.
            Assert.Same(icons[MainPresence.SmsOnline, null], icons[MainPresence.Online, ClientTypeCategory.Email]);
            // Offline has no VIP variant, so the result is null, not a fallback.
            Assert.Null(icons.GetVIPImage(MainPresence.Offline, ClientTypeCategory.PC));

            Assert.True(ZenmevioPresenceIcons.Instance.ContainsKey(new CompositePresence(MainPresence.Offline, null)));
            Assert.Equal(14, ZenmevioPresenceIcons.UserPresenceIcons.Count);
        }

        [Fact]
        public void Online_spans_away_to_999_and_hidden_counts_as_online()
        {
            // Away opens the online span, and Hidden, at 899, lies inside it; SmsOnline and
            // Offline lie outside, so IsOnline is false for both.
            Assert.True(MainPresence.Away.IsOnline());
            Assert.True(MainPresence.Hidden.IsOnline());
            Assert.False(MainPresence.SmsOnline.IsOnline());
            Assert.False(MainPresence.Offline.IsOnline());
            Assert.Equal(400, (int)MainPresence.Online);
            Assert.Equal(899, (int)MainPresence.Hidden);
            // A phone's client-type text maps to SMS, lowercase "pc" maps to PC, and empty text
            // maps to no category.
            Assert.Equal(ClientTypeCategory.SMS, ClientTypeHelper.String2ClientTypeCategory("iPhone"));
            Assert.Equal(ClientTypeCategory.PC, ClientTypeHelper.String2ClientTypeCategory("pc"));
            Assert.Null(ClientTypeHelper.String2ClientTypeCategory(""));
        }
    }

    [Collection("ResourcesDir")]
    public class ResourceLoaderTests : IDisposable
    {
        private readonly string _dir;
        private readonly string _oldDir;

        public ResourceLoaderTests()
        {
            // The old directory is saved so that Dispose can put it back; xUnit builds a new
            // instance for every test, so each test gets its own empty directory.
            _oldDir = ZenmevioResources.ResourcesDir;
            _dir = Path.Combine(Path.GetTempPath(), "zenmevio-res-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_dir, "Icons"));
            ZenmevioResources.ResourcesDir = _dir;
        }

        public void Dispose()
        {
            ZenmevioResources.ResourcesDir = _oldDir;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Shipped_file_is_loaded_and_missing_art_is_a_blank_of_the_named_size()
        {
            using (Bitmap b = new Bitmap(3, 5))
            {
                b.SetPixel(1, 1, Color.Red);
                // A 3 by 5 bitmap with one red pixel makes the loaded file easy to tell apart from
                // any built-in art.
                b.Save(Path.Combine(_dir, "Icons", "info_16.png"), ImageFormat.Png);
            }
            // The name Icons.info_16.png is looked up as the file Icons/info_16.png under
            // ResourcesDir.
            using (Image shipped = ZenmevioResources.GetImage("Icons.info_16.png"))
            {
                Assert.Equal(new Size(3, 5), shipped.Size);
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)shipped).GetPixel(1, 1).ToArgb());
            }
            // No file exists for this name, so the loader returns a transparent blank whose size
            // comes from the 32 in the name.
            using (Image blank = ZenmevioResources.GetImage("Icons.warning_32.png"))
            {
                Assert.Equal(new Size(32, 32), blank.Size);
                Assert.Equal(0, ((Bitmap)blank).GetPixel(5, 5).A);
            }
            // A missing icon whose name carries no size still comes back, as a 16 by 16 icon.
            using (Icon icon = ZenmevioResources.GetIcon("TrayIcons.none.ico"))
            {
                Assert.Equal(new Size(16, 16), icon.Size);
            }
            // Unlike the image and icon getters, the raw stream getter gives null for a missing
            // file.
            Assert.Null(ZenmevioResources.GetResourceStream("Icons.none.png"));
        }

        [Fact]
        public void LoadImage_gives_null_for_a_file_that_is_no_image()
        {
            string path = Path.Combine(_dir, "bad.dat");
            File.WriteAllText(path, "not an image");
            // A file with non-image content and a path with no file both yield null rather than an
            // exception.
            Assert.Null(ZenmevioResources.LoadImage(path));
            Assert.Null(ZenmevioResources.LoadImage(Path.Combine(_dir, "missing.dat")));
        }
    }

    public class IicUriTests
    {
        [Fact]
        public void Sip_and_tel_uris_are_read_into_their_parts()
        {
            IicUri sip = new IicUri("sip:100001@im.example;p=5");
            Assert.True(sip.IsValid);
            Assert.Equal(IicUriType.Smcid, sip.Type);
            Assert.Equal(100001L, sip.Sid);
            Assert.Equal("im.example", sip.Domain);
            Assert.True(sip.Belongs(IicUriType.SidOnly));

            IicUri tel = IicUri.CreateTelUri("+8613800000001");
            Assert.True(tel.Belongs(IicUriType.MOBILE_USER));
            // PureMobileNo drops the plus sign and the country prefix, while RawMobile keeps the
            // full tel form.
            Assert.Equal("13800000001", tel.PureMobileNo);
            Assert.Equal("tel:+8613800000001", tel.RawMobile);

            // A user part that starts with PG marks a personal group, which does not count as a
            // contact.
            Assert.Equal(IicUriType.PGroup, new IicUri("sip:PG42@im.example").Type);
            Assert.False(new IicUri("sip:PG42@im.example").IsContact);
            Assert.False(new IicUri(string.Empty).IsValid);
            Assert.False(new IicUri("mailto:a@b.example").IsValid);
        }

        [Fact]
        public void Smart_equality_compares_sids_and_national_numbers()
        {
            // EqualsSmartly matches the two forms by sid, while Equals reports the same pair as
            // different.
            Assert.True(new IicUri("sip:100001@im.example").EqualsSmartly(IicUri.CreateSidUri(100001)));
            Assert.False(new IicUri("sip:100001@im.example").Equals(IicUri.CreateSidUri(100001)));
            // A national number and the same number with the country prefix are smartly equal; the
            // same digits under the sip scheme are not.
            Assert.True(IicUri.CreateTelUri("13800000001").EqualsSmartly("tel:+8613800000001"));
            Assert.False(IicUri.CreateTelUri("13800000001").EqualsSmartly(new IicUri("sip:13800000001@im.example")));
            Assert.False(new IicUri("sip:100001@im.example").EqualsSmartly((IicUri)null));
        }

        [Fact]
        public void UpdateSid_rewrites_a_service_uri_and_leaves_others()
        {
            IicUri uri = new IicUri("sip:100001@im.example;p=5");
            // Only the user part changes: the domain and the ;p=5 parameter stay, and Sid follows
            // the new number.
            uri.UpdateSid("200002");
            Assert.Equal("sip:200002@im.example;p=5", uri.Raw);
            Assert.Equal(200002L, uri.Sid);

            IicUri tel = IicUri.CreateTelUri("13800000001");
            tel.UpdateSid("200002");
            Assert.Equal("tel:13800000001", tel.Raw);
        }
    }

    public class RegionTests
    {
        [Fact]
        public void Region_codes_are_stored_as_text_and_named_through_the_area_tree()
        {
            AdministrativeAreaTree tree = new AdministrativeAreaTree();
            AdministrativeArea cn = new AdministrativeArea("CN", "China");
            AdministrativeArea bj = new AdministrativeArea(cn, "11", "Beijing");
            bj.SubArea.Add("1101", new AdministrativeArea(bj, "1101", "Dongcheng"));
            cn.SubArea.Add("11", bj);
            tree.SubArea.Add("CN", cn);

            UserRegionInfo region = new UserRegionInfo(new UserRegionInfo("CN", "11", "1101").ToString());
            Assert.Equal("CN.11.1101", region.ToString());
            new CodeTraslator(tree).CodeToRegionInfo(region);
            Assert.Equal("China", region.UserNationality);
            Assert.Equal("Beijing", region.Province);
            Assert.Equal("Dongcheng", region.City);

            CodeTraslator translator = new CodeTraslator(tree);
            Assert.Equal("Dongcheng", translator.ToCity("1101"));
            // For city code 1101, BelongToProvince gives China, which is two levels above the city
            // in this tree.
            Assert.Equal("China", translator.BelongToProvince("1101"));
            // City code 11 finds no city under Beijing, so its part is empty and the trailing dot
            // stays: "China.Beijing.".
            Assert.Equal("China.Beijing.", translator.ToRegionPath(null, "CN", "11", "11"));
            Assert.Equal(string.Empty, new UserRegionInfo(string.Empty).ToString());
        }
    }

    /// <summary>
    /// Reads the data files the program ships (src/Zenmevio/Client/Resource/Resources) as the
    /// program does, by resource name.
    /// </summary>
    [Collection("ResourcesDir")]
    public class ShippedDataTests : IDisposable
    {
        private readonly string _oldDir;

        public ShippedDataTests()
        {
            _oldDir = ZenmevioResources.ResourcesDir;
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !Directory.Exists(Path.Combine(root, "src", "Zenmevio", "Client", "Resource")))
            {
                // BaseDirectory ends with a separator, and GetDirectoryName of such a path returns
                // the same folder, so trimming makes each step go up one level; at the root it
                // returns null, which ends the loop and fails the assertion.
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            Assert.NotNull(root);
            ZenmevioResources.ResourcesDir = Path.Combine(root, "src", "Zenmevio", "Client", "Resource", "Resources");
        }

        public void Dispose()
        {
            ZenmevioResources.ResourcesDir = _oldDir;
        }

        [Fact]
        public void Region_and_weather_lists_load_and_name_stored_regions()
        {
            AdministrativeAreaTree world = WorldAdminAreaDataProvider.Instance.Tree;
            Assert.Equal("北京", world["CN"]["11"].Name);
            Assert.True(world["SG"].ContainsKey("SGNullProvince"));
            // SpecialArea maps a country code to XML nodes that are read by their Code attribute;
            // HK is among CN's.
            Assert.Contains(WorldAdminAreaDataProvider.SpecialArea["CN"], n => n.Attributes["Code"].Value == "HK");

            CodeTraslator weather = new CodeTraslator(WorldAdminAreaDataProvider.Instance.ChinaWeatherTree);
            UserRegionInfo city = new UserRegionInfo("CN.gd.51");
            weather.CodeToWeatherRegionInfoEx(city);
            Assert.Equal("广东", city.Province);
            Assert.Equal("深圳", city.City);
            // A special area is written with empty province and city parts and still gets a city
            // name.
            UserRegionInfo special = new UserRegionInfo("HK..");
            weather.CodeToWeatherRegionInfoEx(special);
            Assert.Equal("香港", special.City);
            Assert.Equal("北京", weather.ToCity("10"));
        }

        [Fact]
        public void Enum_texts_come_from_the_shipped_dictionary()
        {
            // These texts come from the shipped dictionary, so the checks fail unless ResourcesDir
            // points at the shipped files.
            Assert.Equal("鼠", ZENMEVIOEnums.GetEnumDescription(LunarAnimal.Rat));
            Assert.Equal(LunarAnimal.Dog, ZENMEVIOEnums.GetEnumByDescription<LunarAnimal>("狗"));
            Assert.Equal(6, ZENMEVIOEnums.GetEnumDescriptionList<BloodType>().Count);

            // The profile page reads the birthday's animal back through the same texts.
            ChineseCalendar calendar = new ChineseCalendar(new DateTime(2024, 2, 9));
            Assert.Equal(LunarAnimal.Rabbit, ZENMEVIOEnums.GetEnumByDescription<LunarAnimal>(calendar.LunarAnimal));
            Assert.Equal(LunarAnimal.Dragon, ZENMEVIOEnums.GetEnumByDescription<LunarAnimal>(new ChineseCalendar(new DateTime(2024, 2, 10)).LunarAnimal));
            string text;
            // FormatHoroscope returns the sign as an int and its text through the out parameter;
            // the text must match the dictionary entry for that sign.
            Assert.Equal(Horoscope.Aquarius, (Horoscope)calendar.FormatHoroscope(out text));
            Assert.Equal(ZENMEVIOEnums.GetEnumDescription(Horoscope.Aquarius), text);
            Assert.Equal(Horoscope.Capricorn, (Horoscope)new ChineseCalendar(new DateTime(2000, 1, 19)).FormatHoroscope(out text));
            Assert.Equal(Horoscope.Aries, (Horoscope)new ChineseCalendar(new DateTime(2000, 3, 21)).FormatHoroscope(out text));
        }
    }
}
