/*
 * Gives named access to the Pc project's pictures. Each picture is fetched on every property read,
 * not stored here. The class also holds the file names, style sheet and script that the message
 * history page is built from. The style sheet's class names (day, msg, head, self, time, body,
 * selected) are the ones the script assigns to the elements it creates. A class renamed in one
 * string must therefore be renamed in the other.
 */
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
            // The key is the name wrapped as "Pc.<name>.png": Banner looks up "Pc.Banner.png".
            Image img = ZenmevioResources.GetImage("Pc." + name + ".png");
            // A Bitmap is returned as it comes. Any other non-null Image is copied into a new
            // Bitmap on every call, and null stays null. Callers must therefore handle null, and
            // they should not expect two reads of one property to give the same object.
            return img as Bitmap ?? (img == null ? null : new Bitmap(img));
        }

        /// <summary>
        /// Every property below passes its own name unchanged to Get, so a property name must match
        /// the image key exactly, including case.
        /// </summary>
        internal static Bitmap Banner { get { return Get("Banner"); } }
        internal static Bitmap BannerBG { get { return Get("BannerBG"); } }
        internal static Bitmap Con_Mobile { get { return Get("Con_Mobile"); } }
        internal static Bitmap Con_Msg { get { return Get("Con_Msg"); } }
        internal static Bitmap Con_Msg_Disable { get { return Get("Con_Msg_Disable"); } }
        internal static Bitmap Con_SMS { get { return Get("Con_SMS"); } }
        internal static Bitmap Con_SMS_Disable { get { return Get("Con_SMS_Disable"); } }
        internal static Bitmap GroupSms { get { return Get("GroupSms"); } }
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
        internal static Bitmap Unblock { get { return Get("Unblock"); } }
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
        /// <summary>
        /// These names are keys too. They are passed through as written, so the image keys must use
        /// the same characters.
        /// </summary>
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

        /// <summary>
        /// The same rule holds here: the property name is the image key.
        /// </summary>
        internal static Bitmap 横向分割线_触摸状态 { get { return Get("横向分割线_触摸状态"); } }
        internal static Bitmap 横向分割线_默认状态 { get { return Get("横向分割线_默认状态"); } }
        internal static Bitmap 箭头_向上 { get { return Get("箭头_向上"); } }
        internal static Bitmap 箭头_向下 { get { return Get("箭头_向下"); } }
        internal static Bitmap 箭头_向右 { get { return Get("箭头_向右"); } }
        internal static Bitmap 箭头_向左 { get { return Get("箭头_向左"); } }
        internal static Bitmap 纵向分割线_触摸状态 { get { return Get("纵向分割线_触摸状态"); } }

        // The history view (MessageHistory2) names its message-type and paging pictures by file
        // name, under the MessageTypeImg folder beside the program.
        internal static string MI { get { return "MI.png"; } }
        /// <summary>
        /// These return bare file names only. No path is added here, and no check is made that the
        /// file exists.
        /// </summary>
        internal static string ForceSMS { get { return "ForceSMS.png"; } }
        internal static string MMS { get { return "MMS.png"; } }
        internal static string DirectNoteSMS { get { return "DirectNoteSMS.png"; } }
        internal static string FetionTransmitSMS { get { return "FetionTransmitSMS.png"; } }
        internal static string ImFile { get { return "ImFile.png"; } }
        internal static string WapPushFile { get { return "WapPushFile.png"; } }
        internal static string AddBuddy { get { return "AddBuddy.png"; } }
        internal static string InviteJoinGroup { get { return "InviteJoinGroup.png"; } }
        /// <summary>
        /// Inside this class a bare System names this string property, not the namespace. Code
        /// added to the class that needs the namespace must write global::System.
        /// </summary>
        internal static string System { get { return "System.png"; } }
        internal static string UpDateTime { get { return "UpDateTime.png"; } }
        /// <summary>
        /// UpDateTime and DownDateTime are plain names like the rest; nothing here ties them to any
        /// paging logic.
        /// </summary>
        internal static string DownDateTime { get { return "DownDateTime.png"; } }

        /// <summary>
        /// The style sheet of the history view: a line per day, then each message with its sender
        /// and time above the text; a selected message is highlighted.
        /// </summary>
        internal static string StyleString
        {
            get
            {
                // Only the selected class is changed at run time. The script swaps a message's
                // className between "msg" and "msg selected", so the .msg.selected rule is what
                // shows the selection. A self message's header gets "head self", which the .msg
                // .head.self rule colours differently.
                return "body{margin:0;padding:4px;font-family:Verdana,sans-serif;font-size:12px;color:#333;}"
                    + ".day{margin:8px 0 4px 0;padding:2px 4px;border-bottom:1px solid #ccc;color:#888;font-weight:bold;}"
                    + ".msg{padding:3px 6px;cursor:default;}"
                    + ".msg .head{color:#1a5fb4;}"
                    + ".msg .head.self{color:#26a269;}"
                    + ".msg .time{margin-left:6px;color:#999;}"
                    + ".msg .type{margin-right:4px;vertical-align:middle;}"
                    + ".msg .body{padding:2px 0 2px 12px;word-wrap:break-word;}"
                    + ".msg.selected{background:#dbe8f8;}";
            }
        }

        /// <summary>
        /// The script of the history view. The program calls AddItemMessage (show the messages the
        /// host object hands over as JsonString), DoDelete and DoCopy (the selected messages),
        /// DoSearch (go to the selected message in its conversation) and MultSelect (whether more
        /// than one message is selected); the script calls back the host object (window.external).
        /// </summary>
        internal static string JavaScriptString
        {
            // Selection is kept in selectedIds. A click without Ctrl first clears every selected
            // message. The click then toggles the clicked one: it is removed and unhighlighted if
            // already listed, and added and highlighted if not. So Ctrl-click builds or trims a
            // multi-selection. A double-click passes the message id to GotoRecord.
            get
            {
                // AddItemMessage empties the element with id manegeWrap, which the page must
                // contain, and resets the selection. It then evaluates JsonString as an array. A
                // day line is inserted whenever DayString differs from the previous message's, so
                // the list must arrive grouped by day to get one line per day. If IsGoto is set
                // and CurrrentMessageID matches a shown message, that message alone is selected
                // and scrolled into view. Otherwise the view scrolls to the bottom. DoDelete
                // clears the selection first and removes a message only when DeleteHistory returns
                // true.
                return "<script type=\"text/javascript\">"
                    + "var selectedIds=[];"
                    + "function esc(t){return (t==null?'':String(t)).replace(/&/g,'&amp;').replace(/</g,'&lt;').replace(/>/g,'&gt;');}"
                    + "function setSelected(div,on){div.className=on?'msg selected':'msg';}"
                    + "function onMsgClick(e){e=e||window.event;var div=this;var id=div.id;"
                    + "if(!e.ctrlKey){for(var i=0;i<selectedIds.length;i++){var o=document.getElementById(selectedIds[i]);if(o)setSelected(o,false);}selectedIds=[];}"
                    + "var k=-1;for(var j=0;j<selectedIds.length;j++){if(selectedIds[j]==id)k=j;}"
                    + "if(k>=0){selectedIds.splice(k,1);setSelected(div,false);}else{selectedIds.push(id);setSelected(div,true);}}"
                    + "function onMsgDblClick(){window.external.GotoRecord(this.id);}"
                    + "function AddItemMessage(){var wrap=document.getElementById('manegeWrap');wrap.innerHTML='';selectedIds=[];"
                    + "var json=window.external.JsonString;if(!json)return;var list=eval('('+json+')');"
                    + "var me=window.external.CurrentUserInternalID;var day='';var gotoId=window.external.IsGoto?window.external.CurrrentMessageID:'';"
                    + "for(var i=0;i<list.length;i++){var m=list[i];"
                    + "if(m.DayString!=day){day=m.DayString;var d=document.createElement('div');d.className='day';d.innerHTML=esc(day);wrap.appendChild(d);}"
                    + "var div=document.createElement('div');div.className='msg';div.id=m.ID;"
                    + "div.innerHTML='<div class=\"head'+(m.SenderInternalID==me?' self':'')+'\">'"
                    + "+(m.MessageType||'')"
                    + "+m.SenderName+'<span class=\"time\">'+esc(m.TimeString)+'</span></div><div class=\"body\">'+m.MessageBody+'</div>';"
                    + "div.onclick=onMsgClick;div.ondblclick=onMsgDblClick;wrap.appendChild(div);}"
                    + "var target=gotoId?document.getElementById(gotoId):null;"
                    + "if(target){setSelected(target,true);selectedIds=[gotoId];target.scrollIntoView();}else{window.scrollTo(0,document.body.scrollHeight);}}"
                    + "function DoDelete(){var ids=selectedIds.slice(0);selectedIds=[];"
                    + "for(var i=0;i<ids.length;i++){if(window.external.DeleteHistory(ids[i])){var o=document.getElementById(ids[i]);if(o)o.parentNode.removeChild(o);}}}"
                    + "function DoCopy(){for(var i=0;i<selectedIds.length;i++){window.external.CopyHistoryRecord(selectedIds[i]);}}"
                    + "function DoSearch(){if(selectedIds.length>0){window.external.GotoRecord(selectedIds[0]);}}"
                    + "function MultSelect(){return selectedIds.length>1;}"
                    + "</script>";
            }
        }
    }
}
