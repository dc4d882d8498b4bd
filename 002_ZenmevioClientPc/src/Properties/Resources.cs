using System.Drawing;

namespace Zenmevio.Client.Pc.Properties
{
    /// <summary>
    /// The images of the Pc project's resource table, each looked up by its name under "Pc."
    /// through ZenmevioResources (a blank placeholder where the program ships no such image).
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Get(string name)
        {
            Image img = ZenmevioResources.GetImage("Pc." + name + ".png");
            return img as Bitmap ?? (img == null ? null : new Bitmap(img));
        }

        internal static Bitmap AddBuddy { get { return Get("AddBuddy"); } }
        internal static Bitmap Banner { get { return Get("Banner"); } }
        internal static Bitmap BannerBG { get { return Get("BannerBG"); } }
        internal static Bitmap Con_Mobile { get { return Get("Con_Mobile"); } }
        internal static Bitmap Con_Msg { get { return Get("Con_Msg"); } }
        internal static Bitmap Con_Msg_Disable { get { return Get("Con_Msg_Disable"); } }
        internal static Bitmap Con_SMS { get { return Get("Con_SMS"); } }
        internal static Bitmap Con_SMS_Disable { get { return Get("Con_SMS_Disable"); } }
        internal static Bitmap DirectNoteSMS { get { return Get("DirectNoteSMS"); } }
        internal static Bitmap DownDateTime { get { return Get("DownDateTime"); } }
        internal static Bitmap FetionTransmitSMS { get { return Get("FetionTransmitSMS"); } }
        internal static Bitmap ForceSMS { get { return Get("ForceSMS"); } }
        internal static Bitmap GroupSms { get { return Get("GroupSms"); } }
        internal static Bitmap ImFile { get { return Get("ImFile"); } }
        internal static Bitmap InviteJoinGroup { get { return Get("InviteJoinGroup"); } }
        internal static Bitmap MI { get { return Get("MI"); } }
        internal static Bitmap MMS { get { return Get("MMS"); } }
        internal static Bitmap PGDefault { get { return Get("PGDefault"); } }
        internal static Bitmap PG_Invite { get { return Get("PG_Invite"); } }
        internal static Bitmap PG_Invite_Disable { get { return Get("PG_Invite_Disable"); } }
        internal static Bitmap PG_Invite_Down { get { return Get("PG_Invite_Down"); } }
        internal static Bitmap PG_Invite_Hover { get { return Get("PG_Invite_Hover"); } }
        internal static Bitmap PG_Menu_History { get { return Get("PG_Menu_History"); } }
        internal static Bitmap PG_Menu_Invite { get { return Get("PG_Menu_Invite"); } }
        internal static Bitmap PG_Menu_Setup { get { return Get("PG_Menu_Setup"); } }
        internal static Bitmap PG_Menu_Website { get { return Get("PG_Menu_Website"); } }
        internal static Bitmap PG_SMS { get { return Get("PG_SMS"); } }
        internal static Bitmap PG_SMS_Disable { get { return Get("PG_SMS_Disable"); } }
        internal static Bitmap PG_SMS_Down { get { return Get("PG_SMS_Down"); } }
        internal static Bitmap PG_SMS_Hover { get { return Get("PG_SMS_Hover"); } }
        internal static Bitmap PG_Setup { get { return Get("PG_Setup"); } }
        internal static Bitmap PG_Setup_Disable { get { return Get("PG_Setup_Disable"); } }
        internal static Bitmap PG_Setup_Down { get { return Get("PG_Setup_Down"); } }
        internal static Bitmap PG_Setup_Hover { get { return Get("PG_Setup_Hover"); } }
        internal static Bitmap PG_Website { get { return Get("PG_Website"); } }
        internal static Bitmap PG_Website_Disable { get { return Get("PG_Website_Disable"); } }
        internal static Bitmap PG_Website_Down { get { return Get("PG_Website_Down"); } }
        internal static Bitmap PG_Website_Hover { get { return Get("PG_Website_Hover"); } }
        internal static Bitmap SMSStep0 { get { return Get("SMSStep0"); } }
        internal static Bitmap SMSStep1 { get { return Get("SMSStep1"); } }
        internal static Bitmap SMSStep2 { get { return Get("SMSStep2"); } }
        internal static Bitmap SMSStep3 { get { return Get("SMSStep3"); } }
        internal static Bitmap System { get { return Get("System"); } }
        internal static Bitmap Unblock { get { return Get("Unblock"); } }
        internal static Bitmap UpDateTime { get { return Get("UpDateTime"); } }
        internal static Bitmap WapPushFile { get { return Get("WapPushFile"); } }
        internal static Bitmap cool { get { return Get("cool"); } }
        internal static Bitmap error { get { return Get("error"); } }
        internal static Bitmap file { get { return Get("file"); } }
        internal static Bitmap logon { get { return Get("logon"); } }
        internal static Bitmap logon_dis { get { return Get("logon_dis"); } }
        internal static Bitmap logon_down { get { return Get("logon_down"); } }
        internal static Bitmap logon_hover { get { return Get("logon_hover"); } }
        internal static Bitmap movedown_down { get { return Get("movedown_down"); } }
        internal static Bitmap movedown_hover { get { return Get("movedown_hover"); } }
        internal static Bitmap movedown_normal { get { return Get("movedown_normal"); } }
        internal static Bitmap moveup_down { get { return Get("moveup_down"); } }
        internal static Bitmap moveup_hover { get { return Get("moveup_hover"); } }
        internal static Bitmap moveup_normal { get { return Get("moveup_normal"); } }
        internal static Bitmap pbImportExport_Image { get { return Get("pbImportExport_Image"); } }
        internal static Bitmap pgbBackimage { get { return Get("pgbBackimage"); } }
        internal static Bitmap portrait { get { return Get("portrait"); } }
        internal static Bitmap portraitBackground { get { return Get("portraitBackground"); } }
        internal static Bitmap splitarrow { get { return Get("splitarrow"); } }
        internal static Bitmap splitarrowgray0 { get { return Get("splitarrowgray0"); } }
        internal static Bitmap 前进 { get { return Get("前进"); } }
        internal static Bitmap 动感 { get { return Get("动感"); } }
        internal static Bitmap 奥运 { get { return Get("奥运"); } }
        internal static Bitmap 洒脱 { get { return Get("洒脱"); } }
        internal static Bitmap 甜蜜 { get { return Get("甜蜜"); } }
        internal static Bitmap 祥云 { get { return Get("祥云"); } }
        internal static Bitmap 移动 { get { return Get("移动"); } }
        internal static Bitmap 童话 { get { return Get("童话"); } }
        internal static Bitmap 自然 { get { return Get("自然"); } }
        internal static Bitmap 飘逸 { get { return Get("飘逸"); } }
        internal static Bitmap 默认 { get { return Get("默认"); } }
        internal static Bitmap 提示_16 { get { return Get("提示_16"); } }
    }
}
