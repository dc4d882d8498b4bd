/*
 * Maps a contact's presence to a ready-made Image. The key combines a MainPresence value, an
 * optional ClientTypeCategory, a lite-user flag and a blocked flag. One instance is created by a
 * static initializer, and its constructor fills two static dictionaries: InitEx builds the general
 * table and InitVIP builds a smaller table for VIP contacts. The three indexers read the general
 * table and fall back to the icon stored for MO with no client type when a combination is absent.
 * GetVIPImage reads the VIP table and returns null instead. Most other properties load one image
 * by resource name on first read and keep it in an instance field for later reads.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Zenmevio.Common;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private. The class is a lookup
    /// service over two static tables plus a set of individually cached images.
    /// </summary>
    public class ZenmevioPresenceIconsEx
    {
        /// <summary>
        /// Prefix added to every resource file name in this class before it is passed to
        /// ZenmevioResources.GetImage. IMClosed is the one exception: it writes the same prefix out
        /// literally.
        /// </summary>
        protected const string _ourNamespace = "PresenceIcons.";

        /// <summary>
        /// General icon table, keyed by CompositePresence and filled once by InitEx. Key matching
        /// is whatever equality CompositePresence defines. Dictionary.Add throws ArgumentException
        /// if a key equal to one already stored is added, so every combination in InitEx must be
        /// distinct.
        /// </summary>
        private static Dictionary<CompositePresence, Image> _presenceIconsEx = new Dictionary<CompositePresence, Image>();
        /// <summary>
        /// VIP icon table, filled by InitVIP. GetVIPImage is the only reader, and unlike the
        /// indexers it applies no fallback.
        /// </summary>
        private static Dictionary<CompositePresence, Image> _VIPpresenceIconsEx = new Dictionary<CompositePresence, Image>();

        /// <summary>
        /// Set eagerly in InitEx and also stored as the (MP, PC) entry, so OnlineIcon and that
        /// table entry return the same object.
        /// </summary>
        private Image _onlineIcon;
        
        /// <summary>
        /// This field and the similar ones below start null. Each is filled the first time its
        /// property is read, and every later read returns the stored image without loading it
        /// again.
        /// </summary>
        private Image _blockIcon;
        private Image _mobileBuddy;
        private Image _mobileBuddyBlock;
        private Image _offline;
        private Image _vodafoneOnline;
        private Image _vodafoneOffline;
        private Image _vodafoneBusy;
        /// <summary>
        /// Shared by four getters: WaitingMobileBuddyIcon, WaitingBuddyIcon, RejectBuddyIcon and
        /// RejectMobileBuddyIcon. Whichever runs first loads WaitOrReject.png, and all four then
        /// return that one object.
        /// </summary>
        private Image _waitorrejectIco = null;
        private Image _chatFriendIcon;
        private Image _chatFriendIcon_online;


        private Image _robotOnline;
        private Image _robotOffline;
        private Image _robotOnlineBlock;
        private Image _robotOfflineBlock;
        /// <summary>
        /// Separate from _waitorrejectIco because WaitingRobotBuddyIcon loads a different resource,
        /// RWaitOrReject.png.
        /// </summary>
        private Image _robotwaitorrejectIco = null;

        //获取Lite user icon 
        private Image _LiteUser_onlineIcon;
        private Image _LiteUser_offline;

        /// <summary>
        /// These VIP fields are filled through their property getters. InitVIP reads most of those
        /// getters, so most of these fields are already loaded when the constructor returns.
        /// </summary>
        private Image _VIP_chatFriendIcon;
        private Image _VIP_chatFriendIcon_online;
        private Image _VIP_sms;
        private Image _VIP_onLineIcon;
        private Image _VIP_pcAwayIcon;
        private Image _VIP_pcBusyIcon;
        private Image _VIP_smartphone;
        private Image _VIP_smartphoneAway;
        private Image _VIP_smartphoneBusy;
        private Image _VIP_wap;
        private Image _VIP_wapAway;
        private Image _VIP_wapBusy;

        /// <summary>
        /// Static field initializers run in textual order, so both dictionaries above exist before
        /// this line runs the constructor. If this field were placed above them, InitEx would call
        /// Add on a null dictionary and the type's initialization would fail.
        /// </summary>
        private static ZenmevioPresenceIconsEx _instance = new ZenmevioPresenceIconsEx();
        /// <summary>
        /// OnlineIcon and Offline return _onlineIcon and _offline directly, with no load on demand.
        /// They rely on InitEx having run here first. InitEx and InitVIP fill different
        /// dictionaries.
        /// </summary>
        private ZenmevioPresenceIconsEx()
        {
            InitEx();//枚举图片资源的添加
            InitVIP();
        }
        /// <summary>
        /// Fills the general table. Each presence group gets the same pattern per client category,
        /// in four variants. The first is the plain key. The second passes true as the third
        /// argument, which the indexers bind to IsLiteUser. The third passes false, true, which the
        /// four-argument indexer binds to IsBlock. The fourth passes true, true. Email keys appear
        /// only for MO and Offline.
        /// </summary>
        private void InitEx()
        {
            #region 初始化 枚举图片资源
            //Online + PC ; LiteUser +PC
            Image t_Block_PC_Online = ZenmevioResources.GetImage(_ourNamespace + "Block_PC_Online.png");
            Image t_Block_PC_Online_LiteUser = ZenmevioResources.GetImage(_ourNamespace + "Block_PC_Online_LiteUser.png");
            Image t_Block_SmartPhone_LiteUser = ZenmevioResources.GetImage(_ourNamespace + "Block_SmartPhone_LiteUser.PNG");
            Image t_Block_SmartPhone_Online = ZenmevioResources.GetImage(_ourNamespace + "Block_SmartPhone_Online.png");
            Image t_Block_Sms = ZenmevioResources.GetImage(_ourNamespace + "Block_Sms.png");
            Image t_Block_Offline = ZenmevioResources.GetImage(_ourNamespace + "Block_Offline.png");
            // A second load of Block_SmartPhone_Online.png, kept in its own variable. The WC
            // entries below use it, while the SMS entries use the first load.
            Image t_Block_SmartPhone_Online_2 = ZenmevioResources.GetImage(_ourNamespace + "Block_SmartPhone_Online.png");
            // Likewise a second load of Block_SmartPhone_LiteUser.PNG, used only by the blocked
            // lite-user WC entries.
            Image t_Block_SmartPhone_LiteUser_2 = ZenmevioResources.GetImage(_ourNamespace + "Block_SmartPhone_LiteUser.PNG");

            // Stored in a field as well as the table, so OnlineIcon can return it without a
            // lookup.
            _onlineIcon = ZenmevioResources.GetImage(_ourNamespace + "pc.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.PC), _onlineIcon);

            _LiteUser_onlineIcon = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_PC_Online.png");
            // The third constructor argument picks the lite-user image. Here that is the lite-user
            // PC image, where the plain key above gives pc.png.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.PC, true), _LiteUser_onlineIcon);

            // Blocked but not lite user. The Block_PC_Online image is reused further down for the
            // blocked busy and away PC keys. A blocked contact's icon therefore does not change
            // between online, busy and away.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);



            //Online + SMS ; LiteUser +SMS
            Image _smartphone;
            _smartphone = ZenmevioResources.GetImage(_ourNamespace + "smartphone.png");
            // The SMS category uses the smartphone images throughout InitEx.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.SMS), _smartphone);

            Image _smartphone_LiteUser = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_SmartPhone_Online.PNG");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.SMS, true), _smartphone_LiteUser);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            // WC gets its own load of smartphone.png rather than reusing _smartphone. Its
            // lite-user image is requested with a lower-case .png extension, where the SMS one
            // uses .PNG.
            Image _WC;
            _WC = ZenmevioResources.GetImage(_ourNamespace + "smartphone.png");
            Image _WC_LiteUser = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_SmartPhone_Online.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.WC), _WC);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.WC, true), _WC_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);
            //Offline + SMS
            Image _sms;
            _sms = ZenmevioResources.GetImage(_ourNamespace + "sms.png");
            // Stored with only the presence value. The three indexers fall back by reading a key
            // built as (MO, null), so a lookup miss resolves through this part of the table.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO), _sms);

            // All five MO variants share sms.png. No lite-user MO keys are added, so for example
            // this[MO, PC, true] finds nothing and takes the indexer fallback.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.PC), _sms);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.SMS), _sms);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.WC), _sms);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.Email), _sms);


            // Blocked MO keys, including the one with no client type, all map to Block_Sms.png.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, null, false, true), t_Block_Sms);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.PC, false, true), t_Block_Sms);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.SMS, false, true), t_Block_Sms);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.WC, false, true), t_Block_Sms);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.Email, false, true), t_Block_Sms);

            //Offline + No Type/Offline
            _offline = ZenmevioResources.GetImage(_ourNamespace + "offline.png");
            // Offline keys cover all five client-type forms (none, PC, SMS, WC, Email) in all four
            // flag combinations.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline), _offline);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.PC), _offline);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.SMS), _offline);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.WC), _offline);

            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.Email), _offline);

            // Lite-user Offline keys map to the same offline.png as ordinary ones. Offline gives
            // no visual difference for lite users.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, null, true), _offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.PC, true), _offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.SMS, true), _offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.WC, true), _offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.Email, true), _offline);

            // With no client type, the blocked lite-user Offline key maps to plain offline.png.
            // The typed keys on the next lines map to Block_Offline.png instead. So this[Offline,
            // null, true, true] shows no block mark, while this[Offline, SMS, true, true] does.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, null, true, true), _offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.PC, true, true), t_Block_Offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.SMS, true, true), t_Block_Offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.WC, true, true), t_Block_Offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.Email, true, true), t_Block_Offline);


            // Same split for blocked, non-lite Offline: the untyped key gets offline.png and the
            // typed keys get Block_Offline.png.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, null, false, true), _offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.PC, false, true), t_Block_Offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.SMS, false, true), t_Block_Offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.WC, false, true), t_Block_Offline);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.Email, false, true), t_Block_Offline);

            // MB, DND, UAS and OTP share one set of busy images per client category. Each block of
            // four lines in this group assigns the same image to all four states.
            Image _busypc;
            _busypc = ZenmevioResources.GetImage(_ourNamespace + "pc_busy.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.PC), _busypc);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC), _busypc);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.PC), _busypc);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.PC), _busypc);

            // Lite-user busy on PC uses its own image.
            Image t_LiteUser_PC_Busy = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_PC_Busy.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.PC, true), t_LiteUser_PC_Busy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC, true), t_LiteUser_PC_Busy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.PC, true), t_LiteUser_PC_Busy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.PC, true), t_LiteUser_PC_Busy);

            // Blocked lite-user busy PC keys reuse the online blocked lite-user PC image loaded at
            // the top of InitEx.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);

            // Blocked busy PC keys reuse the online blocked PC image.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.PC, false, true), t_Block_PC_Online);

            Image _smsbusy;
            _smsbusy = ZenmevioResources.GetImage(_ourNamespace + "smartphone_busy.png");
            // SMS busy uses smartphone_busy.png. WC loads that same file again further down into
            // _WC_Busy.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.SMS), _smsbusy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.SMS), _smsbusy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.SMS), _smsbusy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.SMS), _smsbusy);

            // Lite-user busy image for SMS. WC loads the same name with a lower-case extension
            // into t_LiteUser_SmartPhone_Buby_2.
            Image t_LiteUser_SmartPhone_Buby = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_SmartPhone_Buby.PNG");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.SMS, true), t_LiteUser_SmartPhone_Buby);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.SMS, true), t_LiteUser_SmartPhone_Buby);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.SMS, true), t_LiteUser_SmartPhone_Buby);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.SMS, true), t_LiteUser_SmartPhone_Buby);

            // Blocked busy SMS keys reuse the online blocked smartphone image.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);

            // Blocked lite-user busy SMS keys reuse the online blocked lite-user smartphone image.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);

            // WC busy entries mirror the SMS busy ones, using separately loaded images.
            Image _WC_Busy;
            _WC_Busy = ZenmevioResources.GetImage(_ourNamespace + "smartphone_busy.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.WC), _WC_Busy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WC), _WC_Busy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.WC), _WC_Busy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.WC), _WC_Busy);

            // WC counterpart of t_LiteUser_SmartPhone_Buby.
            Image t_LiteUser_SmartPhone_Buby_2 = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_SmartPhone_Buby.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.WC, true), t_LiteUser_SmartPhone_Buby_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WC, true), t_LiteUser_SmartPhone_Buby_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.WC, true), t_LiteUser_SmartPhone_Buby_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.WC, true), t_LiteUser_SmartPhone_Buby_2);

            // Blocked busy WC keys use the second online blocked smartphone load.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);


            // Blocked lite-user busy WC keys use the second blocked lite-user smartphone load.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);


            // AW, BRB and NS share one set of away images per client category, following the same
            // four-variant pattern as the busy group.
            Image _pcAway;
            _pcAway = ZenmevioResources.GetImage(_ourNamespace + "pc_away.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.PC), _pcAway);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.PC), _pcAway);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.PC), _pcAway);

            // Lite-user away image for PC.
            Image t_LiteUser_PC_Away = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_PC_Away.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.PC, true), t_LiteUser_PC_Away);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.PC, true), t_LiteUser_PC_Away);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.PC, true), t_LiteUser_PC_Away);

            // Blocked away PC keys reuse the online blocked PC image, as the busy group does.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.PC, false, true), t_Block_PC_Online);

            // Blocked lite-user away PC keys reuse the online blocked lite-user PC image.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.PC, true, true), t_Block_PC_Online_LiteUser);

            Image _smspawy;
            // SMS away uses smartphone_away.png. WC loads the same name again into _WC_Away.
            _smspawy = ZenmevioResources.GetImage(_ourNamespace + "smartphone_away.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.SMS), _smspawy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.SMS), _smspawy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.SMS), _smspawy);

            // Lite-user away image for SMS, with the .PNG extension. The WC copy below uses .png.
            Image t_LiteUser_smspawy = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_SmartPhone_Away.PNG");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.SMS, true), t_LiteUser_smspawy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.SMS, true), t_LiteUser_smspawy);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.SMS, true), t_LiteUser_smspawy);

            // Blocked away SMS keys use the first online blocked smartphone load.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);

            // Blocked lite-user away SMS keys use the first blocked lite-user smartphone load.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.SMS, true, true), t_Block_SmartPhone_LiteUser);

            Image _WC_Away;
            // Separate load for WC away, so WC and SMS entries hold different Image objects for
            // the same file.
            _WC_Away = ZenmevioResources.GetImage(_ourNamespace + "smartphone_away.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.WC), _WC_Away);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.WC), _WC_Away);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.WC), _WC_Away);

            // WC counterpart of t_LiteUser_smspawy.
            Image t_LiteUser_WC_Away = ZenmevioResources.GetImage(_ourNamespace + "LiteUser_SmartPhone_Away.png");
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.WC, true), t_LiteUser_WC_Away);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.WC, true), t_LiteUser_WC_Away);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.WC, true), t_LiteUser_WC_Away);

            // Blocked away WC keys use the second online blocked smartphone load.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.WC, false, true), t_Block_SmartPhone_Online_2);

            // Blocked lite-user away WC keys use the second blocked lite-user smartphone load.
            // This is the last group InitEx adds.
            _presenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            _presenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.WC, true, true), t_Block_SmartPhone_LiteUser_2);
            #endregion 
        }

        /// <summary>
        /// Fills the VIP table. It uses only two key forms: two arguments, or a lite flag of false
        /// with a block flag of true. No Offline keys and no lite-user keys are added. So
        /// GetVIPImage(Offline, PC) returns null, and the caller must supply another image.
        /// </summary>
        private void InitVIP()
        {
            #region Init VIP
            // These blocked images are loaded again rather than shared with InitEx, so VIP entries
            // hold their own Image objects.
            Image t_Block_PC_Online = ZenmevioResources.GetImage(_ourNamespace + "Block_PC_Online.png");
            Image t_Block_SmartPhone_Online = ZenmevioResources.GetImage(_ourNamespace + "Block_SmartPhone_Online.png");
            Image t_Block_Sms = ZenmevioResources.GetImage(_ourNamespace + "Block_Sms.png");
            Image t_Block_Offline = ZenmevioResources.GetImage(_ourNamespace + "offline.png");
            // The WC category has its own blocked image only in the VIP table. InitEx uses blocked
            // smartphone images for WC.
            Image t_Block_Wap = ZenmevioResources.GetImage(_ourNamespace + "Block_Wap.png");
            // Reading VIP_onLineIcon here runs its lazy getter, so _VIP_onLineIcon is loaded
            // during construction. The same holds for the other VIP_ properties used below.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.PC), VIP_onLineIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.PC, false, true), t_Block_PC_Online);

            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.SMS), VIP_smartphone);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);

            // VIP WC entries use the VIP wap images, where the general table uses smartphone
            // images for WC.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.WC), VIP_wap);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MP, ClientTypeCategory.WC, false, true), t_Block_Wap);


            // As in InitEx, MO maps to one image for every client-type form, here VIP_sms.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO), VIP_sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.PC), VIP_sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.SMS), VIP_sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.WC), VIP_sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.Email), VIP_sms);

            // Blocked MO keys, with or without a client type, all map to Block_Sms.png.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, null, false, true), t_Block_Sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.PC, false, true), t_Block_Sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.SMS, false, true), t_Block_Sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.WC, false, true), t_Block_Sms);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MO, ClientTypeCategory.Email, false, true), t_Block_Sms);
            // VIP busy group: MB, DND, UAS and OTP share one image per client category. Their
            // blocked forms reuse the online blocked image for that category.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.PC), VIP_pcBusyIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC), VIP_pcBusyIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.PC), VIP_pcBusyIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.PC), VIP_pcBusyIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.PC, false, true), t_Block_PC_Online);

            // SMS busy uses the VIP smartphone busy image.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.SMS), VIP_smartphoneBusy);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.SMS), VIP_smartphoneBusy);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.SMS), VIP_smartphoneBusy);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.SMS), VIP_smartphoneBusy);

            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);

            // WC busy uses the VIP wap busy image, and its blocked forms use Block_Wap.png.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.WC), VIP_wapBusy);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WC), VIP_wapBusy);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.WC), VIP_wapBusy);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.WC), VIP_wapBusy);

            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.MB, ClientTypeCategory.WC, false, true), t_Block_Wap);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WC, false, true), t_Block_Wap);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.UAS, ClientTypeCategory.WC, false, true), t_Block_Wap);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.OTP, ClientTypeCategory.WC, false, true), t_Block_Wap);
            // VIP away group: AW, BRB and NS share one image per client category, with blocked
            // forms as in the busy group.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.PC), VIP_pcAwayIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.PC), VIP_pcAwayIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.PC), VIP_pcAwayIcon);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.PC, false, true), t_Block_PC_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.PC, false, true), t_Block_PC_Online);

            // SMS away uses the VIP smartphone away image.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.SMS), VIP_smartphoneAway);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.SMS), VIP_smartphoneAway);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.SMS), VIP_smartphoneAway);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.SMS, false, true), t_Block_SmartPhone_Online);

            // WC away uses the VIP wap away image. This is the last group InitVIP adds.
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.WC), VIP_wapAway);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.WC), VIP_wapAway);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.WC), VIP_wapAway);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.AW, ClientTypeCategory.WC, false, true), t_Block_Wap);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.BRB, ClientTypeCategory.WC, false, true), t_Block_Wap);
            _VIPpresenceIconsEx.Add(new CompositePresence(MainPresence.NS, ClientTypeCategory.WC, false, true), t_Block_Wap);
            #endregion
        }

        #region 封装 获取presence image
        /// <summary>
        /// Returns the one instance created by the static initializer. By the time any caller can
        /// read it, both tables have been filled.
        /// </summary>
        public static ZenmevioPresenceIconsEx Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Reads only the general table. VIP lookups go through VIP_TryGetValue.
        /// </summary>
        private bool TryGetValue(CompositePresence key, out Image value)
        {
            return _presenceIconsEx.TryGetValue(key, out value);
        }
         /// <summary>
         /// Builds a two-argument key and looks it up in the general table. Example: this[AW, PC]
         /// returns pc_away.png. InitEx adds no key from MP and Email, so this[MP, Email] returns
         /// the MO fallback.
         /// </summary>
         public Image this[Zenmevio.Common.MainPresence mainPresence, Zenmevio.Common.ClientTypeCategory? clientType]
        {
            get 
            {
                Image img = null;
                // A missed lookup leaves img null, so the null test below treats a missing key the
                // same as a key stored with a null image.
                TryGetValue(new CompositePresence(mainPresence, clientType), out img);
                if (img != null)
                {
                    return img;

                }
                else
                {
                    // The fallback uses the dictionary indexer, not TryGetValue. It throws
                    // KeyNotFoundException unless a stored key equals (MO, null). The fallback
                    // always comes from the general table, even for VIP callers.
                    return _presenceIconsEx[new CompositePresence(MainPresence.MO, null)];
                }
            }
        }

        //get Image for LiteUser
        public Image this[Zenmevio.Common.MainPresence mainPresence, Zenmevio.Common.ClientTypeCategory? clientType, Boolean IsLiteUser]
        {
            // Three-argument lookup whose last argument becomes the key's third constructor
            // argument, the lite-user flag. Example: this[MB, SMS, true] returns the lite-user
            // smartphone busy image, while this[MO, PC, true] has no entry and falls back.
            get
            {
                Image img = null;
                // The key carries no block flag, so blocked images are reachable only through the
                // four-argument indexer.
                TryGetValue(new CompositePresence(mainPresence, clientType, IsLiteUser), out img);
                if (img != null)
                {
                    return img;

                }
                else
                {
                    // Same fallback, and same exception on a missing MO key, as the two-argument
                    // indexer.
                    return _presenceIconsEx[new CompositePresence(MainPresence.MO, null)];
                }
            }
        }

        /// <summary>
        /// Four-argument lookup for the blocked variants. Example: this[AW, WC, false, true]
        /// returns the second blocked smartphone load, and this[Offline, null, false, true] returns
        /// plain offline.png. Keys InitEx never adds, such as any lite-user MO key, fall back to
        /// the MO image.
        /// </summary>
        public Image this[Zenmevio.Common.MainPresence mainPresence, Zenmevio.Common.ClientTypeCategory? clientType, Boolean IsLiteUser,bool IsBlock]
        {
            get
            {
                Image img = null;
                // The IsLiteUser and IsBlock parameters go into the key in that order, matching
                // the third and fourth arguments used in InitEx.
                TryGetValue(new CompositePresence(mainPresence, clientType, IsLiteUser, IsBlock), out img);
                if (img != null)
                {
                    return img;

                }
                else
                {
                    // Same fallback as the other indexers; a miss never returns null unless the
                    // stored MO image is itself null.
                    return _presenceIconsEx[new CompositePresence(MainPresence.MO, null)];
                }
            }
        }

        //it's for VIP user . if the buddy is not VIP, use the above presence image
        private bool VIP_TryGetValue(CompositePresence key, out Image value)
        {
            // Reads only the VIP table.
            return _VIPpresenceIconsEx.TryGetValue(key, out value);
        }
        /// <summary>
        /// Two-argument VIP lookup with no fallback. It returns whatever was stored, or null when
        /// InitVIP added no matching key, for example any Offline presence.
        /// </summary>
        public Image GetVIPImage(Zenmevio.Common.MainPresence mainPresence, Zenmevio.Common.ClientTypeCategory? clientType)
        {
            Image img = null;
            // The bool result is discarded, and a miss shows up only as a null img.
            VIP_TryGetValue(new CompositePresence(mainPresence, clientType), out img);
            return img;
        }


        /// <summary>
        /// Always passes false for the lite-user flag, because InitVIP adds no lite-user keys. With
        /// IsBlock true this reaches the blocked entries. With IsBlock false the key is built with
        /// four arguments, and whether it matches the two-argument entries depends on
        /// CompositePresence equality.
        /// </summary>
        public Image GetVIPImage(Zenmevio.Common.MainPresence mainPresence, Zenmevio.Common.ClientTypeCategory? clientType, bool IsBlock)
        {
            Image img = null;
            // Returns null on a miss, like the overload above.
            VIP_TryGetValue(new CompositePresence(mainPresence, clientType, false, IsBlock), out img);
            return img;
        }
        #endregion


        /// <summary>
        /// The resource name repeats the _ourNamespace prefix as a literal rather than using the
        /// constant.
        /// </summary>
        public Image IMClosed
        {
            get 
            {
                // Not cached here, unlike the other icons; every read calls ZenmevioResources.GetImage
                // again.
                return ZenmevioResources.GetImage("PresenceIcons.Closed.png");
            }
        }
        
        /// <summary>
        /// No lazy load. It returns the image InitEx stored, which is also the (MP, PC) table
        /// entry.
        /// </summary>
        public Image OnlineIcon
        {
            get { return _onlineIcon; }
        }
        /// <summary>
        /// Loads WaitOrReject.png into the field shared with three other getters, so whichever is
        /// read first does the load for all of them.
        /// </summary>
        public Image WaitingMobileBuddyIcon
        {
            get
            {
                if (_waitorrejectIco == null)
                {
                    _waitorrejectIco = ZenmevioResources.GetImage(_ourNamespace + "WaitOrReject.png");
                }
                return _waitorrejectIco;
            }
        }
        /// <summary>
        /// Uses its own field and RWaitOrReject.png, so it never shares an object with the four
        /// WaitOrReject getters.
        /// </summary>
        public Image WaitingRobotBuddyIcon
        {
            get
            {
                if (_robotwaitorrejectIco == null)
                {
                    _robotwaitorrejectIco = ZenmevioResources.GetImage(_ourNamespace + "RWaitOrReject.png");
                }
                return _robotwaitorrejectIco;
            }
        }
        /// <summary>
        /// Same field and resource as WaitingMobileBuddyIcon, so both return the identical Image.
        /// </summary>
        public Image WaitingBuddyIcon
        {
            get
            {
                if (_waitorrejectIco == null)
                {
                    _waitorrejectIco = ZenmevioResources.GetImage(_ourNamespace + "WaitOrReject.png");
                }
                return _waitorrejectIco;
            }
        }
        /// <summary>
        /// Same shared field; the reject icon and the waiting icon are one image.
        /// </summary>
        public Image RejectBuddyIcon
        {
            get
            {
                if (_waitorrejectIco == null)
                {
                    _waitorrejectIco = ZenmevioResources.GetImage(_ourNamespace + "WaitOrReject.png");
                }
                return _waitorrejectIco;
            }
        }
        /// <summary>
        /// Fourth reader of the shared _waitorrejectIco field.
        /// </summary>
        public Image RejectMobileBuddyIcon
        {
            get
            {
                if (_waitorrejectIco == null)
                {
                    _waitorrejectIco = ZenmevioResources.GetImage(_ourNamespace + "WaitOrReject.png");
                }
                return _waitorrejectIco;
            }
        }
        /// <summary>
        /// Loads chatfriend_offline.png once and caches it. Despite the property name lacking a
        /// state, this is the offline image; ChatFriendIcon_Online holds the online one.
        /// </summary>
        public Image ChatFriendIcon
        {
            get
            {
                if (_chatFriendIcon == null)
                {
                    _chatFriendIcon = ZenmevioResources.GetImage(_ourNamespace + "chatfriend_offline.png");
                }
                return _chatFriendIcon;
            }
        }
        /// <summary>
        /// Cached separately from ChatFriendIcon and loads chatfriend_online.png.
        /// </summary>
        public Image ChatFriendIcon_Online
        {
            get
            {
                if (_chatFriendIcon_online == null)
                {
                    _chatFriendIcon_online = ZenmevioResources.GetImage(_ourNamespace + "chatfriend_online.png");
                }
                return _chatFriendIcon_online;
            }
        }
        /// <summary>
        /// Loads block.png once. It is independent of the Block_* images held in the tables.
        /// </summary>
        public Image BlockIcon
        {
            get
            {
                if (_blockIcon == null)
                {
                    _blockIcon = ZenmevioResources.GetImage(_ourNamespace + "block.png");
                }
                return _blockIcon;
            }
        }
        /// <summary>
        /// Loads mobilebuddy.png once; MobileBuddyBlock holds the blocked counterpart in its own
        /// field.
        /// </summary>
        public Image MobileBuddy
        {
            get
            {
                if (_mobileBuddy == null)
                {
                    _mobileBuddy = ZenmevioResources.GetImage(_ourNamespace + "mobilebuddy.png");
                }
                return _mobileBuddy;
            }
        }

        /// <summary>
        /// Loads Block_MobileBuddy.png once and caches it in its own field.
        /// </summary>
        public Image MobileBuddyBlock
        {
            get
            {
                if (_mobileBuddyBlock == null)
                {
                    _mobileBuddyBlock = ZenmevioResources.GetImage(_ourNamespace + "Block_MobileBuddy.png");
                }
                return _mobileBuddyBlock;
            }
        }

        /// <summary>
        /// No lazy load. It returns the offline.png image set in InitEx, the same object stored
        /// under the unblocked Offline keys.
        /// </summary>
        public Image Offline
        {
            get 
            {
                return _offline;
            }
        }

        /// <summary>
        /// This and the next two properties each cache one image under its own field, loading it on
        /// first read.
        /// </summary>
        public Image VodafoneOnline
        {
            get
            {
                if (_vodafoneOnline == null)
                {
                    _vodafoneOnline = ZenmevioResources.GetImage(_ourNamespace + "vodafone_online.png");
                }
                return _vodafoneOnline;
            }
        }
        /// <summary>
        /// Loads the offline image of the set and caches it in its own field.
        /// </summary>
        public Image VodafoneOffline
        {
            get
            {
                if (_vodafoneOffline == null)
                {
                    _vodafoneOffline = ZenmevioResources.GetImage(_ourNamespace + "vodafone_offline.png");
                }
                return _vodafoneOffline;
            }
        }
        /// <summary>
        /// Loads the busy image of the set and caches it in its own field.
        /// </summary>
        public Image VodafoneBusy
        {
            get
            {
                if (_vodafoneBusy == null)
                {
                    _vodafoneBusy = ZenmevioResources.GetImage(_ourNamespace + "vodafone_busy.png");
                }
                return _vodafoneBusy;
            }
        }

        /// <summary>
        /// Robot icons are kept outside the tables. Callers pick among the four robot properties
        /// themselves; no presence key reaches them.
        /// </summary>
        public Image RobotOnline
        {
            get
            {
                if (_robotOnline == null)
                {
                    _robotOnline = ZenmevioResources.GetImage(_ourNamespace + "robot_online.png");
                }
                return _robotOnline;
            }
        }
        /// <summary>
        /// Offline robot image, cached on first read.
        /// </summary>
        public Image RobotOffline
        {
            get
            {
                if (_robotOffline == null)
                {
                    _robotOffline = ZenmevioResources.GetImage(_ourNamespace + "robot_offline.png");
                }
                return _robotOffline;
            }
        }
        /// <summary>
        /// Blocked online robot image, cached on first read.
        /// </summary>
        public Image RobotOnlineBlock
        {
            get
            {
                if (_robotOnlineBlock == null)
                {
                    _robotOnlineBlock = ZenmevioResources.GetImage(_ourNamespace + "Block_robot_online.png");
                }
                return _robotOnlineBlock;
            }
        }
        /// <summary>
        /// Blocked offline robot image, cached on first read.
        /// </summary>
        public Image RobotOfflineBlock
        {
            get
            {
                if (_robotOfflineBlock == null)
                {
                    _robotOfflineBlock = ZenmevioResources.GetImage(_ourNamespace + "Block_robot_offline.png");
                }
                return _robotOfflineBlock;
            }
        }

        /// <summary>
        /// Loads VIPchatfriend.png into _VIP_chatFriendIcon.
        /// </summary>
        public Image VIP_chatFriendIcon
        {
            get
            {
                if (_VIP_chatFriendIcon == null)
                {
                    _VIP_chatFriendIcon = ZenmevioResources.GetImage(_ourNamespace + "VIPchatfriend.png");
                }
                return _VIP_chatFriendIcon;
            }
        }
        /// <summary>
        /// Loads the same resource name as VIP_chatFriendIcon but into a separate field, through
        /// its own GetImage call.
        /// </summary>
        public Image VIP_chatFriendIcon_Online
        {
            get
            {
                if (_VIP_chatFriendIcon_online == null)
                {
                    _VIP_chatFriendIcon_online = ZenmevioResources.GetImage(_ourNamespace + "VIPchatfriend.png");
                }
                return _VIP_chatFriendIcon_online;
            }
        }

        /// <summary>
        /// InitVIP reads this for every MO key, so the field is loaded during construction.
        /// </summary>
        public Image VIP_sms
        {
            get
            {
                if (_VIP_sms == null)
                {
                    _VIP_sms = ZenmevioResources.GetImage(_ourNamespace + "VIPsms.png");
                }
                return _VIP_sms;
            }
        }
        
        /// <summary>
        /// Loaded during construction through the (MP, PC) entry in InitVIP.
        /// </summary>
        public Image VIP_onLineIcon
        {
            get
            {
                if (_VIP_onLineIcon == null)
                {
                    _VIP_onLineIcon = ZenmevioResources.GetImage(_ourNamespace + "VIPpc.png");
                }
                return _VIP_onLineIcon;
            }
        }
        /// <summary>
        /// Loaded during construction through the VIP away PC entries.
        /// </summary>
        public Image VIP_pcAwayIcon
        {
            get
            {
                if (_VIP_pcAwayIcon == null)
                {
                    _VIP_pcAwayIcon = ZenmevioResources.GetImage(_ourNamespace + "VIPpc_away.png");
                }
                return _VIP_pcAwayIcon;
            }
        }
        /// <summary>
        /// Loaded during construction through the VIP busy PC entries.
        /// </summary>
        public Image VIP_pcBusyIcon
        {
            get
            {
                if (_VIP_pcBusyIcon == null)
                {
                    _VIP_pcBusyIcon = ZenmevioResources.GetImage(_ourNamespace + "VIPpc_busy.png");
                }
                return _VIP_pcBusyIcon;
            }
        }
        /// <summary>
        /// Loaded during construction through the (MP, SMS) VIP entry.
        /// </summary>
        public Image VIP_smartphone
        {
            get
            {
                if (_VIP_smartphone == null)
                {
                    _VIP_smartphone = ZenmevioResources.GetImage(_ourNamespace + "VIPsmartphone.png");
                }
                return _VIP_smartphone;
            }
        }
        /// <summary>
        /// Loaded during construction through the VIP away SMS entries.
        /// </summary>
        public Image VIP_smartphoneAway
        {
            get
            {
                if (_VIP_smartphoneAway == null)
                {
                    _VIP_smartphoneAway = ZenmevioResources.GetImage(_ourNamespace + "VIPsmartphone_away.png");
                }
                return _VIP_smartphoneAway;
            }
        }
        /// <summary>
        /// Loaded during construction through the VIP busy SMS entries.
        /// </summary>
        public Image VIP_smartphoneBusy
        {
            get
            {
                if (_VIP_smartphoneBusy == null)
                {
                    _VIP_smartphoneBusy = ZenmevioResources.GetImage(_ourNamespace + "VIPsmartphone_busy.png");
                }
                return _VIP_smartphoneBusy;
            }
        }
        /// <summary>
        /// Loaded during construction through the (MP, WC) VIP entry.
        /// </summary>
        public Image VIP_wap
        {
            get
            {
                if (_VIP_wap == null)
                {
                    _VIP_wap = ZenmevioResources.GetImage(_ourNamespace + "VIPwap.png");
                }
                return _VIP_wap;
            }
        }
        /// <summary>
        /// Loaded during construction through the VIP away WC entries.
        /// </summary>
        public Image VIP_wapAway
        {
            get
            {
                if (_VIP_wapAway == null)
                {
                    _VIP_wapAway = ZenmevioResources.GetImage(_ourNamespace + "VIPwap_away.png");
                }
                return _VIP_wapAway;
            }
        }
        /// <summary>
        /// Loaded during construction through the VIP busy WC entries, the last VIP getter InitVIP
        /// uses.
        /// </summary>
        public Image VIP_wapBusy
        {
            get
            {
                if (_VIP_wapBusy == null)
                {
                    _VIP_wapBusy = ZenmevioResources.GetImage(_ourNamespace + "VIPwap_busy.png");
                }
                return _VIP_wapBusy;
            }
        }
    }
}
