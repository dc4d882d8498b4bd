/*
 * Builds the main window's menus (portrait drop-down, colour, help, channel and main menu) and
 * handles their clicks, the tray icon's menu, clicks and timer. The Build methods create
 * menu_widget menus and keep some items in fields (_miMobilemail, the two SMS radio items,
 * menuMain, miSignOut, miToolsOptions). The Opening handlers then enable, hide or relabel those
 * items from CurrentUser.Status, and a transferred account is the most restricted. Channel button
 * menus find their button through the menu's OwnerObject, reorder or hide entries from
 * BuildChanelItemList, write the result to the channel setting's ProposedValue and redraw through
 * UpdateDisplayChanel. Colour items go through chgColorItem_Click to ChangeColor, which stores
 * ColorSetting, and ChangeColorMenu_Opening reads that setting back to mark an item. A timer tick
 * refreshes the tray icon and tooltip from the status and unread count, and a left click on the
 * tray opens a notification, the system message window or the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.Utils.Win32;

namespace Zenmevio.Client.Pc
{
    public partial class MainForm : EForm, IFrameworkWindow
    {
        //主界面图标的右键菜单
        void PortraitDropDownMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Items are matched by their displayed text, not by reference, so changing a string
            // table entry changes which item is kept. For a transferred account, every item except
            // separators, personal info and message history is disabled, and those keep whatever
            // state they had. For a lite user or a closed carrier, the two send-to-me items are
            // disabled and the rest enabled. Anyone else gets every item enabled.
            foreach (ToolStripItem smi in _portraitDropDownMenu.Items)
            {
                if(AccountManager.CurrentUser.Status ==UserAccountStatus.Transferred)//中转
                {
                    if (!(smi is ToolStripSeparator) && string.Equals(StringTable.Framework.MI_PersonalInfo, smi.Text) == false &&
                        string.Equals(StringTable.Framework.MI_MsgHistory, smi.Text) == false)
                        smi.Enabled = false;
                }
                else
                {
                    if(CurrentUser.IsLiteUser||CurrentUser.CarrierStatus == Zenmevio.Client.CarrierStatus.Closed)
                    {
                        // Separators also fall into the else branch here, so in this case they are
                        // disabled along with the two send-to-me items.
                        if (!(smi is ToolStripSeparator) && string.Equals(StringTable.MI_SendSmsToMe, smi.Text) == false && string.Equals(StringTable.MI_SendFileToMe, smi.Text) == false)
                            smi.Enabled = true;
                        else
                            smi.Enabled = false;
                       
                    }
                    else
                    {
                        smi.Enabled = true;
                    }
                }
            }

            bool isByMobileAfterSignout = CurrentUser.Presence.TransmitBySmsAfterSingout;
            UserAccountManager mgrAccout = (UserAccountManager)AccountManager;
            // The mobile mail item is visible only when the account is not transferred and the
            // function limit is off. When it is shown it is also enabled.
            if (AccountManager.CurrentUser.Status != UserAccountStatus.Transferred)
            {
                //按不可达升级无手机邮箱的控制
                if (FuncLimitedSetting.MobileEmailFuncLimited)
                {
                    _miMobilemail.Visible = false;
                }
                else
                {
                    _miMobilemail.Visible = true;
                    _miMobilemail.Enabled = true;
                }
            }
            else
            {
                _miMobilemail.Visible = false;
            }
            // Exactly one of the two radio items is marked each time the menu opens, taken from
            // the presence flag read above.
            _miMessageBySms.Radioed = isByMobileAfterSignout;
            _miMessageNotBySms.Radioed = !isByMobileAfterSignout;
        }

        //换肤
        [CLSCompliant(false)]
        private BizControls.menu_widget BuildChangeColorMenu()
        {
            var colorMenu = new BizControls.menu_widget(components); //背景换肤菜单
            //单色
            BizControls.menu_radioitem itemDefaultColor = new BizControls.menu_radioitem("默认颜色");
            // Every colour item shares chgColorItem_Click, which passes the item's Text on as the
            // colour name. Each label here is therefore also the value stored in ColorSetting and
            // compared in ChangeColorMenu_Opening.
            itemDefaultColor.Click += new EventHandler(chgColorItem_Click);

            //已有背景色
            BizControls.menu_radioitem itemBlue = new BizControls.menu_radioitem("海洋之心");
            itemBlue.Image = ZenmevioIcons.Blue;
            itemBlue.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemRed = new BizControls.menu_radioitem("玫瑰之吻");
            itemRed.Image = ZenmevioIcons.Red;
            itemRed.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemMagenta = new BizControls.menu_radioitem("粉可爱");
            itemMagenta.Image = ZenmevioIcons.Pink;
            itemMagenta.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemOriange = new BizControls.menu_radioitem("动感之橙");
            itemOriange.Image = ZenmevioIcons.Oriange;
            itemOriange.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemYellow = new BizControls.menu_radioitem("紫罗兰");
            itemYellow.Image = ZenmevioIcons.Yellow;
            itemYellow.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemGreen = new BizControls.menu_radioitem("森林探险");
            itemGreen.Image = ZenmevioIcons.Green;
            itemGreen.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemBlade = new BizControls.menu_radioitem("青涩年代");
            itemBlade.Image = ZenmevioIcons.Blade;
            itemBlade.Click += new EventHandler(chgColorItem_Click);
            BizControls.menu_radioitem itemBlack = new BizControls.menu_radioitem("纯黑本色");
            itemBlack.Image = ZenmevioIcons.Black;
            itemBlack.Click += new EventHandler(chgColorItem_Click);

            ToolStripSeparator splitter = new ToolStripSeparator();
            splitter.Enabled = false;
            // This plain menu item opens the appearance page of the options window. Because it is
            // neither a separator nor a radio item, it is where the scan in
            // ChangeColorMenu_Opening stops.
            ToolStripMenuItem miChange = new ToolStripMenuItem("更换界面风格...", null, new EventHandler(miChange_Click));

            ToolStripSeparator splitter2 = new ToolStripSeparator();
            splitter2.Enabled = false;

            // The default item must stay first, because ChangeColorMenu_Opening marks Items[0]
            // when no label matches the stored colour. With this order the scan covers all nine
            // radio items before reaching miChange.
            colorMenu.Items.AddRange(new ToolStripItem[]{
                                                         itemDefaultColor,                                                    
                                                         splitter,
                                                         itemBlue,
                                                         itemRed,
                                                         itemMagenta,
                                                         itemOriange,
                                                         itemYellow,
                                                         itemGreen,
                                                         itemBlade,
                                                         itemBlack,
                                                         splitter2,
                                                         miChange,
                                                         });
            return colorMenu;
        }

        //联系人右键菜单
        [CLSCompliant(false)]
        private BizControls.menu_widget BuildPortraitDropDownMenu()
        {
            // The click handlers live on the concrete manager types, so both casts must succeed
            // before any item is built. A cast throws if the manager is another implementation.
            ContactManager mgrContact = (ContactManager)this.ContactManager;
            UserAccountManager mgrAccount = (UserAccountManager)AccountManager;

            BizControls.menu_widget contextMenu = new BizControls.menu_widget(components);

            ToolStripSeparator miDropSplit1 = new ToolStripSeparator();
            miDropSplit1.Enabled = false;

            #region 发送到手机

            ToolStripMenuItem miDropSendSms = new ToolStripMenuItem(StringTable.MI_SendSmsToMe, null, mgrContact.mi_SendSmsToMe_Click);

            ToolStripMenuItem miDropSendFile = new ToolStripMenuItem(StringTable.MI_SendFileToMe, null, mgrContact.mi_SendFileToMe_Click);

            ToolStripMenuItem miDropFeike = new ToolStripMenuItem(StringTable.MI_Feike, null, mgrContact.mi_Feike_Click);

            ToolStripMenuItem miDropVip = new ToolStripMenuItem(StringTable.MI_Vip, null, mgrContact.mi_Vip_Click);

            // _miMobilemail is kept in a field so PortraitDropDownMenu_Opening can show or hide it
            // each time the menu opens.
            _miMobilemail = new ToolStripMenuItem(StringTable.MI_MobileMailBox, null, mgrContact.mi_MobileMail_Click);

            #endregion

            #region 转到手机

            // Both radio items are stored in fields and clicked through UserAccountManager.
            // PortraitDropDownMenu_Opening decides which one is marked from the presence flag.
            _miMessageBySms = new menu_radioitem(StringTable.Presence.MI_MessageBySms);

            _miMessageBySms.Click += new EventHandler(mgrAccount.miBySms_Click);

            _miMessageNotBySms = new menu_radioitem(StringTable.Presence.MI_MessageNotBySms);

            _miMessageNotBySms.Click += new EventHandler(mgrAccount.miNotBySms_Click);

            #endregion

            //个人信息
            ToolStripMenuItem miInfo = new ToolStripMenuItem(StringTable.Framework.MI_PersonalInfo,
                                                           null, new EventHandler(mgrAccount.miInfo_Click));

            // Personal info comes first, then a separator and the send-to-me group. The Opening
            // handler finds these items by text, so their position does not matter to it.
            contextMenu.Items.AddRange(new ToolStripItem[]{
                                                         miInfo,                                                           
                                                         miDropSplit1,
                                                         miDropSendSms,                                   
                                                         miDropSendFile,
                                                         miDropFeike,
                                                         miDropVip,
                                                         _miMobilemail                                                      
                                                         });
            return contextMenu;
        }

        //帮助下所有子菜单
        [CLSCompliant(false)]
        private BizControls.menu_widget BuildHelpMenu(bool log)
        {
            //帮助主题
            ToolStripMenuItem miHelpTpc = new ToolStripMenuItem(StringTable.Framework.MI_HelpTopic, ZenmevioResources.GetImage("Images.Help.png"));
            // The about item is the only entry given a Name. miHelp_DropDownOpening keeps it
            // enabled by that name while it disables the rest for a transferred account.
            ToolStripMenuItem miHelpAbout = new ToolStripMenuItem(string.Format(StringTable.Framework.MI_HelpAbout, AppDictionary.ShortLocalName), null, new EventHandler(miHelpAbout_Click));
            miHelpAbout.Name = "miHelpAbout";

            ToolStripMenuItem miForum = new ToolStripMenuItem(StringTable.Framework.MI_Forum);
            miForum.Click += miForum_Click;

            ToolStripMenuItem miFeedBack = new ToolStripMenuItem(StringTable.Framework.MI_Feedback);
            miFeedBack.Click += miFeedback_Click;

            ToolStripMenuItem miLiveUpdate = new ToolStripMenuItem(StringTable.Framework.MI_LiveUpdateOnLine);
            miLiveUpdate.Click += new EventHandler(miLiveupdateOnline_Click);
            ToolStripMenuItem miHelpWe = new ToolStripMenuItem(StringTable.Framework.MI_FetionWebsite);
            miHelpWe.Click += miWebsite_Click;

            // F1 raises the same click as choosing the help topic item.
            miHelpTpc.ShortcutKeys = Keys.F1;
            miHelpTpc.Click += new EventHandler(miHelpTopic_Click);

            ToolStripSeparator miHelpSplit1 = new ToolStripSeparator();
            miHelpSplit1.Enabled = false;

            BizControls.menu_widget miHelp = new BizControls.menu_widget(components);
            // With log set, a system settings entry and its separator are put at the top.
            // BuildMainMenu passes false, since its top level already has a settings item.
            if (log)//一键登录
            {
                ToolStripMenuItem miTool = new ToolStripMenuItem(StringTable.Options.SystemSetting);
                miTool.Click += new EventHandler(miToolOption_Click);

                ToolStripSeparator miToolSplit1 = new ToolStripSeparator();
                miToolSplit1.Enabled = false;

                miHelp.Items.AddRange(new ToolStripItem[]{
                                                            miTool,
                                                            miToolSplit1,  
                                                            miHelpTpc,
                                                            miHelpWe,
                                                            miForum,
                                                            miFeedBack, miLiveUpdate, miHelpSplit1, miHelpAbout});
            }
            else
            {
                miHelp.Items.AddRange(new ToolStripItem[]{
                                                            miHelpTpc,
                                                            miHelpWe,
                                                            miForum,
                                                            miFeedBack, miLiveUpdate, miHelpSplit1, miHelpAbout});
            }

            return miHelp;
        }

        [CLSCompliant(false)]
        private BizControls.menu_widget BuildChannelPanelMenu()
        {
            // The panel menu is created on the first call and cached, so later calls return the
            // same instance and the single item and its handler are not added twice.
            if (_ChannelPanelMenu == null)
            {
                _ChannelPanelMenu = new BizControls.menu_widget(components);
                ToolStripMenuItem item = new ToolStripMenuItem("面板管理器");
                item.Click += new EventHandler(panelMange_Click);
                _ChannelPanelMenu.Items.Add(item);
            }
            return _ChannelPanelMenu;
        }

        [CLSCompliant(false)]
        private BizControls.menu_widget BuildChannelMenu(bool isFirst, bool isLast)
        {
            // A new menu is built on each call. The handlers below find the channel button through
            // the owning menu's OwnerObject, so the caller must set it to the ElementPushButton,
            // or they return without acting.
            BizControls.menu_widget contextMenu = new BizControls.menu_widget(components);
            ToolStripMenuItem switchItem = new ToolStripMenuItem("切换到该面板");
            switchItem.Click += new EventHandler(switchItem_Click);

            ToolStripSeparator split1 = new ToolStripSeparator();
            ToolStripMenuItem hideItem = new ToolStripMenuItem("隐藏");
            hideItem.Click += new EventHandler(hidden_Click);

            ToolStripSeparator split2 = new ToolStripSeparator();

            ToolStripMenuItem panelManagerItem = new ToolStripMenuItem("面板管理器");

            panelManagerItem.Click += new EventHandler(panelMange_Click);

            contextMenu.Items.AddRange(new ToolStripItem[]{
                    switchItem,
                    split1,
                    hideItem,
                    split2,
                    panelManagerItem});

            return contextMenu;
        }


        private void panelMange_Click(object sender, EventArgs e)
        {
            // Forwards to the panel manager button's handler, so the menu item and the button
            // behave the same.
            _UI_mgr_button_Click(sender, e);
        }

        private void moveDown_Click(object sender, EventArgs e)
        {
            // The sender must be an item of a menu_widget whose OwnerObject is the channel button.
            // A different owner object makes btn null and ends the handler.
            ToolStripMenuItem sen = sender as ToolStripMenuItem;
            BizControls.menu_widget menu = sen.Owner as BizControls.menu_widget;
            ElementPushButton btn = menu.OwnerObject as ElementPushButton;
            if (btn == null) return;
            // BuildChanelItemList gives the channels in display order, hidden ones included. The
            // button's entry is swapped with the next visible entry after it, and hidden entries
            // in between stay where they are. Example: with [A visible, B hidden, C visible] and
            // the button on A, i is 0, the scan passes B at 1 and stops on C at 2, giving [C, B,
            // A].
            List<ChanelItemSetData> listCs = BuildChanelItemList();

            for (int i = 0; i < listCs.Count; i++)
            {
                if (listCs[i].id == btn.NameID)
                {
                    int sum = i + 1;
                    for (; sum < listCs.Count; sum++)
                    {
                        if (listCs[sum].visible) break;
                    }
                    // With no visible entry after it, the channel is already the last one shown,
                    // so the handler returns without writing the setting or redrawing.
                    if (sum < listCs.Count)
                    {
                        ChanelItemSetData itemsData = listCs[i];
                        listCs[i] = listCs[sum];
                        listCs[sum] = itemsData;
                        break;
                    }
                    else
                        return;
                }
            }
            // If the button's id is not in the list, the loop changes nothing and the unchanged
            // list is written and redrawn. The order is stored as a string in ProposedValue, and
            // the display is rebuilt from the same list.
            CurrentUser.Configuration.UserSetting.ChanelItemSetting.ChanelItemSettingString.ProposedValue = ChanelItemSetData.ToStrings(listCs);
            UpdateDisplayChanel(listCs);
        }
        private void moveUp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem sen = sender as ToolStripMenuItem;
            ElementPushButton btn = (sen.Owner as BizControls.menu_widget).OwnerObject as ElementPushButton;
            if (btn == null) return;
            List<ChanelItemSetData> listCs = BuildChanelItemList();

            for (int i = 0; i < listCs.Count; i++)
            {
                // sum is the nearest visible index before i. It is worked out for every i but used
                // only when i is the button's entry. Example: with [A visible, B hidden, C
                // visible] and the button on C, i is 2, sum passes B at 1 and stops at 0, so A and
                // C swap to give [C, B, A].
                int sum = i - 1;
                for (; sum >= 0; sum--)
                {
                    if (listCs[sum].visible) break;
                }
                if (listCs[i].id == btn.NameID )
                {
                    // A sum below zero means no visible channel sits above this one, so it is
                    // already first and nothing is written.
                    if (sum >= 0)
                    {
                        ChanelItemSetData itemsData = listCs[i];
                        listCs[i] = listCs[sum];
                        listCs[sum] = itemsData;
                        break;
                    }
                    else
                        return;

                }
            }
            CurrentUser.Configuration.UserSetting.ChanelItemSetting.ChanelItemSettingString.ProposedValue = ChanelItemSetData.ToStrings(listCs);
            UpdateDisplayChanel(listCs);
        }

        private void hidden_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem sen = sender as ToolStripMenuItem;
            ElementPushButton btn = (sen.Owner as BizControls.menu_widget).OwnerObject as ElementPushButton;
            if (btn == null) return;
            List<ChanelItemSetData> listCs = BuildChanelItemList();
            // Setting visible inside the foreach changes the list's own element, which compiles
            // only because ChanelItemSetData is a reference type. A channel that is already hidden
            // is simply set to false again.
            foreach (ChanelItemSetData itemsData in listCs)
            {
                if (itemsData.id == btn.NameID)
                {
                    itemsData.visible = false;
                    break;
                }
            }
            CurrentUser.Configuration.UserSetting.ChanelItemSetting.ChanelItemSettingString.ProposedValue = ChanelItemSetData.ToStrings(listCs);
            UpdateDisplayChanel(listCs);
            // Saved at once, as the panel manager saves it: nothing commits the proposed value later.
            CurrentUser.Configuration.SaveUserCfg();
        }
        private void switchItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem sen = sender as ToolStripMenuItem;
            ElementPushButton btn = (sen.Owner as BizControls.menu_widget).OwnerObject as ElementPushButton;
            if (btn == null) return;
            // The button is marked pressed and then handed to chanel_click as the sender, as if it
            // had been clicked itself.
            btn.Down = true;
            //切换按钮
            chanel_click(btn, e);

        }

        private void miLiveupdateOnline_Click(object sender, EventArgs e)
        {
            LiveUpdate.ManulCreate(this);
        }

        [CLSCompliant(false)]
        private void BuildMainMenu()
        {
            // menuMain, miOperation, miToolsOptions and miSignOut are stored in fields because the
            // Opening handlers change them later.
            menuMain = new BizControls.menu_widget(components);
            menuMain.Opening += new System.ComponentModel.CancelEventHandler(MainMenuOpening);
            ToolStripMenuItem miHelp = new ToolStripMenuItem(StringTable.Framework.MI_Help);

            //管理员
            miOperation = new ToolStripMenuItem(StringTable.Framework.MI_Tools);

            //工具>选项
            miToolsOptions = new ToolStripMenuItem(StringTable.Framework.MI_ToolsOptions);

            menuMain.SuspendLayout();

            //miHelp
            miHelp.DropDown = BuildHelpMenu(false);
            // The help submenu is built without the settings entry, and its own opening handler
            // disables items for a transferred account.
            miHelp.Name = "miHelp";
            miHelp.DropDownOpening += new EventHandler(miHelp_DropDownOpening);

            miOperation.Name = "miOperation";
            // miOperation starts with an empty drop-down. Each time it opens, it is handed to
            // ContactManager and AccountManager in miOperation_DropDownOpening.
            miOperation.DropDown = new BizControls.menu_widget(components);
            miOperation.DropDownOpening += new EventHandler(miOperation_DropDownOpening);

            // miToolsOptions gets its click handler here, and its Enabled state is set each time
            // the Tools drop-down opens.
            miToolsOptions.Click += new EventHandler(miToolOption_Click);
            
            //退出
            miSignOut = new ToolStripMenuItem(StringTable.Framework.MI_SignOut);
            miSignOut.Click += new EventHandler(miSignOut_Click);

            ToolStripSeparator miMenuSplit1 = new ToolStripSeparator();
            miMenuSplit1.Enabled = false;
            ToolStripMenuItem miExit = new ToolStripMenuItem(string.Format(StringTable.Framework.MI_Exit, AppDictionary.ShortLocalName));
            miExit.Click += new EventHandler(miExit_Click);

            ToolStripMenuItem miUserInfo = new ToolStripMenuItem(StringTable.Framework.MI_PersonalInfo, null, miUserInfo_Click); ;

            ToolStripMenuItem miOptions = new ToolStripMenuItem(StringTable.Options.SystemSetting, null, miToolOption_Click);

            menuMain.BackColor = Color.Transparent;
            // The order matters: MainMenuOpening addresses miHelp as Items[3], after miOperation,
            // miUserInfo and miOptions. Inserting an item ahead of it would make that handler
            // toggle the wrong entry.
            menuMain.Items.AddRange(new ToolStripItem[]{
            miOperation,
            miUserInfo,
            miOptions,
            miHelp,
            miMenuSplit1,
            miSignOut,
            miExit});

            menuMain.Name = "menuMain";
            // ResumeLayout(false) ends the batch started by SuspendLayout without forcing an
            // immediate layout pass.
            menuMain.ResumeLayout(false);
        }

        private void MainMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A transferred account sees the sign-out item relabelled and Help disabled, and an
            // online account gets both back. Any other status leaves them as the last opening set
            // them.
            if (CurrentUser.Status == UserAccountStatus.Transferred)
            {
                miSignOut.Text = StringTable.Framework.MI_TranUser;
                menuMain.Items[3].Enabled = false;
            }
            else
            {
                if (CurrentUser.Status == UserAccountStatus.Online)
                {
                    miSignOut.Text = StringTable.Framework.MI_SignOut;
                    menuMain.Items[3].Enabled = true;
                }
            }
        }

        //换肤
        private void miChange_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShowOptions("SsApearance");
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        //退出
        private void miExit_Click(object sender, EventArgs e)
        {
            // Any exception from ExitInstance is routed through HandEventSafely instead of
            // escaping the click.
            UiErrorHelper.HandEventSafely(this, delegate
                                                    {
                                                        ((UserAccountManager)_mgrAccount).ExitInstance();
                                                    });
        }

        //退出登录
        private void miSignOut_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(this, delegate
                                                    {
                                                        // clean starts false and is passed to Logout by
                                                        // reference. Its value after the call is not read
                                                        // here.
                                                        bool clean = false;
                                                        ((UserAccountManager)AccountManager).Logout(ref clean);
                                                    });
        }

        //飞信个人主页
        private void miWebsite_Click(object sender, EventArgs e)
        {
            try
            {
                // Each web entry opens its WebFunction page with an empty argument, and failures
                // go to UiErrorHelper.
                Zenmevio.Client.Utils.FunctionHelper.StartFunc(Zenmevio.Client.Utils.WebFunction.HomePage, string.Empty);
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        private void miFeedback_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.FunctionHelper.StartFunc(Zenmevio.Client.Utils.WebFunction.Feedback, string.Empty);
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        private void miForum_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.FunctionHelper.StartFunc(Zenmevio.Client.Utils.WebFunction.Forum, string.Empty);
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        //管理员
        private void miOperation_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                // Both managers receive the Tools item before the options item's state is set.
                // Settings stay enabled for online, ExOffline, SMS-only and transferred accounts,
                // and are disabled for every other status, such as logging in.
                ContactManager.OnOperationMenuItemsOpening(miOperation);
                AccountManager.OnOperationMenuItemsOpening(miOperation);

                miToolsOptions.Enabled = CurrentUser.Status == UserAccountStatus.Online
                                         || CurrentUser.Status == UserAccountStatus.ExOffline
                    ||CurrentUser.Status == UserAccountStatus.SmsOnly||CurrentUser.Status == UserAccountStatus.Transferred;
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        //帮助下拉菜单打开
        private void miHelp_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem miHelpClicked;
            miHelpClicked = sender as ToolStripMenuItem;
            if (miHelpClicked == null)
            {
                return;
            }

            // Every entry except the one named miHelpAbout, separators included, is enabled unless
            // the account is transferred, so About stays usable in every state.
            foreach (ToolStripItem miItem in miHelpClicked.DropDownItems)
            {
                if (!miItem.Name.Equals("miHelpAbout"))
                {
                    miItem.Enabled = !(this.CurrentUser.Status == UserAccountStatus.Transferred);
                }
            }
        }

        private void miToolOption_Click(object sender, EventArgs e)
        {
            try
            {
                // The page key passed to ShowOptions picks the page the options window opens on,
                // here the general system page.
                this.InnerOptionsForm.ShowOptions(this, "SsGeneral");
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        //打开个人信息
        private void miUserInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // The same options window opens on the personal information page.
                this.InnerOptionsForm.ShowOptions(this, "PsGeneral");
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        private void miHelpTopic_Click(object sender, EventArgs e)
        {
            try
            {
                // The status is checked here as well, so a transferred account gets no help window
                // however this handler is reached.
                if (CurrentUser.Status != UserAccountStatus.Transferred)
                {
                    ZenmevioHelp.LoadHelp(ZenmevioHelpSrc.ClientV1);
                }
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        //关于
        private void miHelpAbout_Click(object sender, EventArgs e)
        {
            try
            {
                // The about box is shown with MainWindow as its owner.
                this.ShowAbout(MainWindow);
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }
        //无意义菜单  为了屏蔽退出liveupdate
        void trayIcon_MenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Opening the tray menu is cancelled while any open form carries the live update tag,
            // so the tray menu cannot be used while that form is open.
            foreach (var item in Application.OpenForms)
            {
                if ((string)((Form)item).Tag == "LIVE_UPDATE_TAG")
                {
                    e.Cancel = true;
                    break;
                }
            }
        }

        //托盘图标
        private void trayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the left button is handled. The order of priority is an active pop-up
                // notification, then unread system messages, then the main window.
                if (e.Button == MouseButtons.Left)
                {
                    // Without a system message manager there is nothing to check, so the click is
                    // logged and ignored.
                    if(_mgrSysMsg == null)//托盘图标不正常的时候，退出会触发一次点击事件
                    {
                        ClientLogger.WriteException("_mgrSysMsg == null 点击trayicon退出",null);
                        return;
                    }
                    if (_mgrSysMsg.Popuped)   // 有正在激活的弹窗通知
                    {
                        _mgrSysMsg.ActivateNotify();
                    }
                    else if (_mgrSysMsg.UnreadSysMsgCount > 0)
                    {
                        // Unread messages open the system message window only for an online
                        // account. For any other status, a click with unread messages does
                        // nothing.
                        if (CurrentUser.Status == UserAccountStatus.Online)
                        {
                            //打开系统消息
                            if (sysInfoWnd == null || sysInfoWnd.IsDisposed)
                            {
                                sysInfoWnd = new SystemInfoWnd(this);
                                // On close, the window is disposed if it is not already and the
                                // field is cleared, so the next click builds a fresh window
                                // instead of restoring a closed one.
                                sysInfoWnd.FormClosed += (a, c) =>
                                                             {
                                                                 if (!sysInfoWnd.IsDisposed)
                                                                 {
                                                                     sysInfoWnd.Dispose();
                                                                 }
                                                                 sysInfoWnd = null;
                                                             };
                                ControlHelper.ShowFormCenterOnParent(sysInfoWnd, null);
                                sysInfoWnd.Activate();
                            }
                            else
                            {
                                NativeMethods.ShowWindow(sysInfoWnd.Handle, NativeMethods.SW_RESTORE);
                                sysInfoWnd.Activate();
                            }
                        }
                    }
                    else
                    {
                        ActiveMainWindow();
                    }
                }
            }
            catch (Exception exp)
            {
                // The exception is written to the client log first and then handed to
                // UiErrorHelper.
                ClientLogger.WriteException("点击trayicon处理异常:",exp);
                UiErrorHelper.HandExceptionSafely(this, exp);
            }
        }

        private void statusLink_Click(object sender, EventArgs e)
        {
            if (e is MouseEventArgs && MouseButtons.Left != (e as MouseEventArgs).Button)
            {
                return;
            }
        }

        public void ChangeColor(string color)
        {
            // The setting is written before SkinColor is applied, so the next time the colour menu
            // opens it marks this colour; it is saved at once, as nothing commits it later.
            CurrentUser.Configuration.UserSetting.ColorSetting = color;
            SkinColor = color;
            CurrentUser.Configuration.SaveUserCfg();
        }

        //背景色菜单点击
        private void chgColorItem_Click(object sender, EventArgs e)
        {
            BizControls.menu_radioitem item = sender as BizControls.menu_radioitem;

            // Clicking the colour that is already marked returns at once, so the skin is not
            // reapplied and the setting is not saved again.
            if (item.Radioed) { return; }

            // The item's label is used as the colour name, so the default item passes its own
            // label text.
            ChangeColor(item.Text);
        }

        //换肤封装菜单选中触发
        private void ChangeColorMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // reset records whether any radio item matched the stored colour.
            bool reset = false;

            // Separators are skipped, and radio items are marked by comparing their label with
            // ColorSetting. The first item of any other type ends the scan.
            foreach (ToolStripItem item in ChangeColorMenu.Items)
            {
                if (item is ToolStripSeparator) continue;
                if (item is menu_radioitem)
                {
                    if (CurrentUser.Configuration.UserSetting.ColorSetting == ((menu_radioitem)item).Text)
                    {
                        ((menu_radioitem)item).Radioed = true;
                        reset = true;
                    }
                    else
                    {
                        ((menu_radioitem)item).Radioed = false;
                    }
                    continue;
                }
                break;//碰到其他项，就跳出
            }
            // When no label matches, for example with an unknown stored value, Items[0] is marked.
            // The cast requires the first item to be a radio item.
            if (!reset)//如果没有选中任何一项的话，就选中第一个，默认项
            {
                ((menu_radioitem)ChangeColorMenu.Items[0]).Radioed = true;
            }
        }

        #region 时间队列的处理--2009/01/05

        private void TrayIcon_TimerTick(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the refresh is swallowed, so a failing tick is neither
                // reported nor propagated, and the next tick calls the refresh again.
                SetTrayIconAndText();
            }
            catch
            {
            }
        }

        //_strHint 较长时,trayicon.text(63) text的长度限制(文本的长度 < 64)
        private void SetTrayIconText(string strText)
        {
            //显示文字,转义'&'字符
            StringBuilder sbText = new StringBuilder(strText.Length * 2);
            // Each '&' followed by another '&' becomes '&&', and every other '&' becomes '&&&';
            // other characters are copied unchanged. Example: "A&B" gives "A&&&B", and "A&&B"
            // gives "A&&&&&B", since the first '&' sees a following '&' and the second does not.
            // An empty string skips the loop and sets empty text, and a null argument throws on
            // Length.
            for (int i = 0, iLen = strText.Length - 1; i <= iLen; i++)
            {
                if ('&' == strText[i])//替换为'&&'
                {
                    // The i != iLen test keeps strText[i + 1] inside the string when '&' is the
                    // last character.
                    if (i != iLen && '&' == strText[i + 1])
                        sbText.Append("&&");
                    else //替换为'&&&'
                        sbText.Append("&&&");
                }
                else
                    sbText.Append(strText[i]);
            }

            trayIcon.Text = sbText.ToString();
        }

        private void SetTrayIconAndText()
        {
            // This runs on each timer tick, so the icon and tooltip follow a status change by the
            // next tick.
            switch (AccountManager.CurrentUser.Status)
            {
                case UserAccountStatus.Online: //指：刚登陆成功、各种闪烁状态。存在的所有状态。
                    //消息闪烁
                    int Remindmessage = _mgrSysMsg.UnreadSysMsgCount;
                    // While online, unread system messages come first. Example: with 3 unread, the
                    // tray shows the system message icon, the tooltip carries the count 3, and the
                    // status text shows the presence text, shortened with a length of 7 and
                    // wrapped in parentheses.
                    if (Remindmessage > 0)
                    {
                        trayIcon.Icon = ZenmevioTrayIcons.SysMsg;
                        UpdateUserStatusText(string.Format("({0})", StringHelper.GetPaddingStringEndEllipsis(((WelreTia.Presence)_mgrAccount.CurrentUser.Presence).Text, 7)));
                        SetTrayIconText(string.Format("您有{0}条未读的系统消息，请点击查看。", Remindmessage));
                    }
                    else
                    {
                        // With nothing unread, the logged-on icon and tooltip are restored.
                        SetTrayIconAfterLogon();
                        SetTrayIconTextAfterLogon();
                    }
                    break;
                // Logging in and logging out both show the pending icon, with the client name and
                // a status message in the tooltip.
                case UserAccountStatus.Loginning:
                    SetTrayIconOnPending();
                    SetTrayIconText(AppDictionary.CurrentClientName + "-" + StringTable.User.MsgLoginning);
                    break;
                case UserAccountStatus.Logout:
                    SetTrayIconOnPending();
                    SetTrayIconText(AppDictionary.CurrentClientName + "-" + StringTable.User.MsgLogouting);
                    break;
                // A transferred account, or one signed in from the local cache, shows the offline
                // icon but keeps the signed-in tooltip text.
                case UserAccountStatus.OfflineWithLogin:
                case UserAccountStatus.Transferred:
                    trayIcon.Icon = ZenmevioTrayIcons.OffLine;
                    SetTrayIconTextAfterLogon();
                    break;
                // Every other status gets the offline icon and the not-logged-on tooltip.
                default:
                    trayIcon.Icon = ZenmevioTrayIcons.OffLine;
                    SetTrayIconText(AppDictionary.CurrentClientName + "-" + StringTable.User.MsgNotLogedOn);
                    break;
            }
        }

        #endregion

    }
}
