/*
 * Serves the client's fixed UI images, icons and loading pictures from ZenmevioResources by
 * resource name. Most are read once into static fields at type initialization, and their
 * properties hand the same object to every caller, so disposing or altering one affects every
 * later user. Several properties instead call GetImage on every read and cache nothing. Each of
 * the four loading pictures is wrapped in an AmigoImage at load time. ZenmevioIconsCollection
 * holds one static instance created by its static constructor.
 */
using System.Drawing;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// Every static field below loads when the type is first touched. If any load throws, the type
    /// initializer fails and every later access to ZenmevioIcons throws TypeInitializationException.
    /// </summary>
    public class ZenmevioIcons
    {
        private const string _ourDir = "Icons";
        /// <summary>
        /// The logo is loaded as an Icon through GetIcon. Every other cached field here is an Image
        /// or an AmigoImage.
        /// </summary>
        private static Icon _logo = ZenmevioResources.GetIcon("Icons.logo.ico");
        private static Image _logopng = ZenmevioResources.GetImage("Icons.logopng.png");
        /// <summary>
        /// Static initializers run top to bottom, so loads happen in declaration order and a
        /// throwing load stops every field after it.
        /// </summary>
        private static Image _InfoIcon = ZenmevioResources.GetImage("Icons.info_16.png");
        private static Image _InfoIcon_add = ZenmevioResources.GetImage("Icons.info_16_add.png");
        private static Image _infoImage64 = ZenmevioResources.GetImage("Icons.info_64.png");
        private static Image _AddBuddy = ZenmevioResources.GetImage("Icons.addbudy_16.png");
        private static Image _fetionBlogSign = ZenmevioResources.GetImage("Icons.FetionBlog_Sign.png");
        private static Image _PG_Manager = ZenmevioResources.GetImage("Icons.PG_Manager.png");
        private static Image _PG_Offline = ZenmevioResources.GetImage("Icons.PG_Offline.png");
        private static Image _PG_Online = ZenmevioResources.GetImage("Icons.PG_Online.png");
        private static Image _PG_OnBlocked = ZenmevioResources.GetImage("Icons.PG_OnBlocked.png");
        private static Image _PG_OffBlocked = ZenmevioResources.GetImage("Icons.PG_OffBlocked.png");
        private static Image _PG_Reject = ZenmevioResources.GetImage("Icons.PG_Reject.png");
        private static Image _PG_SuperManager = ZenmevioResources.GetImage("Icons.PG_SuperManager.png");
        private static Image _PG_Waiting = ZenmevioResources.GetImage("Icons.PG_Waiting.png");

        /// <summary>
        /// Colour images, each exposed unchanged by the property of the matching name further down.
        /// </summary>
        private static Image _red=ZenmevioResources.GetImage("Icons.red.png");
        private static Image _blue = ZenmevioResources.GetImage("Icons.blue.png");
        private static Image _blade = ZenmevioResources.GetImage("Icons.blade.png");
        private static Image _black = ZenmevioResources.GetImage("Icons.black.png");
        private static Image _yellow = ZenmevioResources.GetImage("Icons.yellow.png");
        private static Image _oriange = ZenmevioResources.GetImage("Icons.oriange.png");
        private static Image _green = ZenmevioResources.GetImage("Icons.green.png");
        private static Image _pink = ZenmevioResources.GetImage("Icons.pink.png");

        private static Image _mail = ZenmevioResources.GetImage("Icons.mail.png");

        /// <summary>
        /// Each loading picture is wrapped once here, so Loading2 and the three properties after it
        /// hand out the same AmigoImage objects on every read.
        /// </summary>
        private static Zenmevio.Utils.AmigoImage _loading2 = new Zenmevio.Utils.AmigoImage(ZenmevioResources.GetImage("Images.Loading2.gif"));

        private static Zenmevio.Utils.AmigoImage _loadingFailed =
            new Zenmevio.Utils.AmigoImage(ZenmevioResources.GetImage("Images.LoadFailed.gif"));

        private static Zenmevio.Utils.AmigoImage _loadingImage =
            new Zenmevio.Utils.AmigoImage(ZenmevioResources.GetImage("Images.LoadingImage.gif"));
        
        /// <summary>
        /// Wrapped like the three GIF resources above, although this resource is a PNG.
        /// </summary>
        private static Zenmevio.Utils.AmigoImage _loadingImageFailed =
            new Zenmevio.Utils.AmigoImage(ZenmevioResources.GetImage("Images.LoadingImageFailed.png"));

        /// <summary>
        /// Head, end and middle pieces, exposed as GroupHotHead, GroupHotEnd and GroupHotMiddle.
        /// </summary>
        private static Image _hotHeader = ZenmevioResources.GetImage("Images.hot_head.png");
        private static Image _hotEnd = ZenmevioResources.GetImage("Images.hot_end.png");
        private static Image _hotMiddle = ZenmevioResources.GetImage("Images.hot_middle.png");

        private static Image _musicTip = ZenmevioResources.GetImage("Images.music_tip.png");

        private static Image _portraitTip = ZenmevioResources.GetImage("Images.portraittip.png");
        private static Image _switch2Portrait = ZenmevioResources.GetImage("Images.switch2portrait.png");
        
        /// <summary>
        /// vip小钻主面板图标
        /// </summary>
        private static Image _vipIcon = ZenmevioResources.GetImage("Images.VIP.png");
        private static Image _tipVipBkg = ZenmevioResources.GetImage("Images.tip_vipbkg.png");
        /// <summary>
        /// vip小钻菜单按钮图标
        /// </summary>
        private static Image _vipMenu = ZenmevioResources.GetImage("Icons.vipMenu.png");

        /// <summary>
        /// Like every field-backed getter here, returns the shared object loaded at type
        /// initialization, never a copy.
        /// </summary>
        public static Image Switch2Portrait
        {
            get { return _switch2Portrait; }
        }

        public static Image PortraitTip
        {
            get { return _portraitTip; }
        }
        public static Image GroupHotHead
        {
            get { return _hotHeader; }
        }
        public static Image GroupHotEnd
        {
            get { return _hotEnd; }
        }
        public static Image GroupHotMiddle
        {
            get { return _hotMiddle; }
        }


        public static Image MusicTip
        {
            get { return _musicTip; }
        }
        #region vip小钻图标

        public static Image VipIcon
        {
            get { return _vipIcon; }
        }

        public static Image TipVipBkg
        {
            get { return _tipVipBkg; }
        }

        public static Image VipMenu
        {
            get { return _vipMenu; }
        }
        #endregion

        public static Icon Logo
        {
            get
            {
                return _logo;
            }
        }


        public static Zenmevio.Utils.AmigoImage  Loading2
        {
            get
            {
                return _loading2;
            }
        }

        public static Zenmevio.Utils.AmigoImage LoadingFailed
        {
            get { return _loadingFailed; }
        }

        public static Zenmevio.Utils.AmigoImage LoadingImage
        {
            get { return _loadingImage; }
        }
        
        public static Zenmevio.Utils.AmigoImage LoadingImageFailed
        {
            get { return _loadingImageFailed; }
        }

        public static Image LogoPng
        {
            get { return _logopng; }
        }

        /// <summary>
        /// 写给别人的彩铃小喇叭
        /// </summary>
        public static Image CrbtToMe
        {
            // Not cached. Every access calls ZenmevioResources.GetImage again, so who owns the result
            // depends on what GetImage returns.
            get
            {
                return ZenmevioResources.GetImage("Icons.contact_crbt.png");
            }
        }

        /// <summary>
        /// Not cached either: each read is a separate GetImage call for the CrbtToMeIL1 resource.
        /// </summary>
        public static Image CrbtToMeIl
        {
            get
            {
                return ZenmevioResources.GetImage("Images.CrbtToMeIL1.png");
            }
        }

        public static Image Mail
        {
            get { return _mail; }
        }

        public static Image Red
        {
            get { return _red; }
        }

        public static Image Blue
        {
            get { return _blue; }
        }

        public static Image Blade
        {
            get { return _blade; }
        }

        public static Image Black
        {
            get { return _black; }
        }

        public static Image Yellow
        {
            get { return _yellow; }
        }

        public static Image Oriange
        {
            get { return _oriange; }
        }

        public static Image Green
        {
            get { return _green; }
        }

        public static Image Pink
        {
            get { return _pink; }
        }

        public static Image FetionBlogSign
        {
            get { return _fetionBlogSign; }
        }

        /// <summary>
        /// Loaded on each read rather than at type initialization, so a failure in GetImage
        /// surfaces at this getter and not in the type initializer.
        /// </summary>
        public static Image CloseSOLDETIA
        {
            get
            {
                return ZenmevioResources.GetImage("Icons.Close_SOLDETIA.png");
            }
        }

        /// <summary>
        /// 写给好友的彩铃组合icon
        /// </summary>
        public static Image CrbtToBuddyIl
        {
            // Like Import, Match and AddBuddy_24 below, fetched anew on each read from the Images
            // resource group.
            get
            {
                return ZenmevioResources.GetImage("Images.CrbtToBuddyIl.png");
            }
        }

        public static Image Import
        {
            get
            {
                return ZenmevioResources.GetImage("Images.Import_24.png");
            }
        }

        public static Image Match
        {
            get
            {
                return ZenmevioResources.GetImage("Images.Match_24.png");
            }
        }
        public static Image AddBuddy_24
        {
            get
            {
                return ZenmevioResources.GetImage("Images.AddBuddy_24.png");
            }
        }

        /// <summary>
        /// 给好友的小号叭
        /// </summary>
        public static Image CrbtToBuddy
        {
            // Reads Images.tip_crbt.png fresh on each access. This is a different resource from
            // the Icons.contact_crbt.png behind CrbtToMe.
            get
            {
                return ZenmevioResources.GetImage("Images.tip_crbt.png");
            }
        }

        public static Image InfoIcon
        {
            get { return _InfoIcon; }
        }
 
        /// <summary>
        /// Backed by the cached info_16_add image, which is distinct from the info_16 image behind
        /// InfoIcon.
        /// </summary>
        public static Image Info_16_add
        {
            get { return _InfoIcon_add; }

        }

        /// <summary>
        /// Returns the cached info_64 image, whereas the warning_64, error_64 and confirm_64 images
        /// below are loaded again on every read.
        /// </summary>
        public static Image InfoImage
        {
            get { return _infoImage64; }
        }

        public static Image WarningImage
        {
            get { return ZenmevioResources.GetImage("Icons.warning_64.png"); }
        }

        public static Image ErrorImage
        {
            get { return ZenmevioResources.GetImage("Icons.error_64.png"); }
        }

        public static Image ConfirmImage
        {
            get { return ZenmevioResources.GetImage("Icons.confirm_64.png"); }
        }

        /// <summary>
        /// Returns the cached addbudy_16 image; AddBuddy_24 above loads a separate resource on each
        /// access.
        /// </summary>
        public static Image AddBuddy
        {
            get { return _AddBuddy; }
        }

        public static Image PGroupSuperManager//群创始人、群超级管理员
        {
            get { return _PG_SuperManager; }
        }

        public static Image PGroupManager //群管理员
        {
            get { return _PG_Manager; }
        }
        /// <summary>
        /// The property names differ from the resource names here: this one returns the PG_Online
        /// image, and PGroupHasNoGroupAbility returns PG_Offline.
        /// </summary>
        public static Image PGroupHasGroupAbility //在线
        {
            get { return _PG_Online; }
        }
        public static Image PGroupHasNoGroupAbility//离线
        {
            get { return _PG_Offline; }
        }
        public static Image PGroupWaitReply//等待对方回复
        {
            get { return _PG_Waiting; }
        }
        public static Image PGroupReject//被拒绝
        {
            get { return _PG_Reject; }
        }
        /// <summary>
        /// PG_OnBlocked and PG_OffBlocked keep the resource names and return the two blocked
        /// images.
        /// </summary>
        public static Image PG_OnBlocked//被拉黑
        {
            get { return _PG_OnBlocked; }
        }
        public static Image PG_OffBlocked //离线
        {
            get { return _PG_OffBlocked; }
        }


    }

    /// <summary>
    /// Declares no instance constructor, so C# supplies a public parameterless one. Other code can
    /// therefore create more instances besides the one the static constructor stores in _icons.
    /// </summary>
    public class ZenmevioIconsCollection
    {
        static ZenmevioIconsCollection _icons;
        static ZenmevioIconsCollection()
        {
            _icons = new ZenmevioIconsCollection();
        }

        private static void Init()
        {
        }

        #region properties


        /// <summary>
        /// 标准图标。
        /// </summary>
        public ZenmevioIconsCollection Instance
        {
            // Instance is not static, so reading it needs an object already in hand. It always
            // returns the object from the static constructor, whichever instance it is read
            // through.
            get
            {
                return _icons;
            }
        }
        #endregion

    }
}
