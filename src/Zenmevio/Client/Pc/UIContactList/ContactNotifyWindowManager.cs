/*
 * Turns contact-related server events into popup notices and dialog forms for the signed-in user.
 * The constructor hooks incoming friend requests and user-dynamics updates. Requests are queued
 * once per proposer and released one at a time by a GlobalTimer tick, after the contact's nickname
 * and internal id have arrived. Friend-request results are queued and drained by ShowWindow.
 * Results where a mobile buddy agreed go through a separate FIFO that caps how many feedback forms
 * are open, refilled as each one closes. Presence changes pass the Allow methods before a popup or
 * sound is produced.
 */
#region U

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Media;
using System.IO;

using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls.NotifyWindows;
using Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates;
using Zenmevio.Client.Pc.UIContactList.AddBuddy;
using Zenmevio.Utils;
using Zenmevio.Common;
#endregion

namespace Zenmevio.Client.Pc.UIContactList
{
    public class ContactNotifyWindowManager
    {
        /// <summary>
        /// Compared with '&gt;' in handleArgeeMobileBuddy, so up to six feedback forms can be open
        /// at once: counts 0 through 5 pass the check.
        /// </summary>
        private const int MaxDisplayAgreeMobileBuddy = 5;

        /// <summary>
        /// The signed-in user whose contact list, presence and settings drive every decision here.
        /// </summary>
        private User _owner;
        private IFrameworkWindow _iFrameworkWindow;

        /// <summary>
        /// Contacts that already have a pending request or an open request form; a second request
        /// from one of them is dropped until its form closes.
        /// </summary>
        private List<Contact> _addBuddyRequestProposerCol;
        /// <summary>
        /// Requests waiting for their contact's details to arrive; the timer tick shows and removes
        /// them one per tick.
        /// </summary>
        private List<AddBuddyRequest> _addBuddyRequestCol;

        /// <summary>
        /// Friend-request results not yet shown; ShowWindow drains them only while the owner is
        /// online.
        /// </summary>
        private List<AddBuddyResultEventArgs> _addBuddyResultEventArgsCol;
        /// <summary>
        /// FIFO of results where a mobile buddy agreed, consumed by handleArgeeMobileBuddy.
        /// </summary>
        private List<AddBuddyResultEventArgs> _agreeMobileBuddyEventArgsCol;
        /// <summary>
        /// Number of AddMobileBuddyFeedbackForm windows currently open; incremented on show,
        /// decremented in each form's FormClosed handler.
        /// </summary>
        private int _currentDisplayAgreeMobileBuddy;

        /// <summary>
        /// Both subscriptions are made here, so queued work starts flowing as soon as the manager
        /// exists.
        /// </summary>
        public ContactNotifyWindowManager(User owner, IFrameworkWindow iFrameworkWnd)
        {
            _owner = owner;
            _iFrameworkWindow = iFrameworkWnd;

            ((ContactList)owner.ContactList).AddBuddyRequest += AddBuddyRequestReceived;
            owner.FeikeManager.UserDynamicsUpdate += new EventHandler<ArgsUserDynamicsUpdate>(FeikeManager_UserDynamicsUpdate);
        }

        /// <summary>
        /// Appends every received dynamics entry to the shared NotifyWindowManager.uddList, then
        /// hands the framework window to BlogNotifyList once the whole batch is in.
        /// </summary>
        void FeikeManager_UserDynamicsUpdate(object sender, ArgsUserDynamicsUpdate e)
        {
            
            for (int i = 0; i < e.UserDynamics.UserDynamicsList.Count; i++)
            {
                NotifyWindowManager.uddList.Add(e.UserDynamics.UserDynamicsList[i]);
            }
            NotifyWindowManager.BlogNotifyList(_iFrameworkWindow);
          

        }

        /// <summary>
        /// Drops all queues and the open-form count. The lazy properties rebuild empty lists on
        /// next use, but ShowWindow checks the raw fields, so nothing is shown until a new item
        /// arrives.
        /// </summary>
        public void Clear()
        {
            _addBuddyRequestProposerCol = null;
            _addBuddyRequestCol = null;
            _addBuddyResultEventArgsCol = null;
            _agreeMobileBuddyEventArgsCol = null;

            _currentDisplayAgreeMobileBuddy = 0;
        }

        #region Collection's Helper

        /// <summary>
        /// This and the three properties below create their list on first access, so callers never
        /// see null. The raw fields stay null until then, and that null doubles as a "nothing
        /// queued yet" signal.
        /// </summary>
        private List<Contact> AddBuddyRequestProposerCol
        {
            get
            {
                if (_addBuddyRequestProposerCol == null)
                    return (_addBuddyRequestProposerCol = new List<Contact>());
                else
                    return _addBuddyRequestProposerCol;
            }
        }

        private List<AddBuddyRequest> AddBuddyRequestCol
        {
            get
            {
                if (_addBuddyRequestCol == null)
                    return (_addBuddyRequestCol = new List<AddBuddyRequest>());
                else
                    return _addBuddyRequestCol;
            }
        }
        private List<AddBuddyResultEventArgs> AgreeMobileBuddyEventArgsCol
        {
            get
            {
                if (_agreeMobileBuddyEventArgsCol == null)
                    return (_agreeMobileBuddyEventArgsCol = new List<AddBuddyResultEventArgs>());
                else
                    return _agreeMobileBuddyEventArgsCol;
            }
        }

        private List<AddBuddyResultEventArgs> AddBuddyResultEventArgsCol
        {
            get
            {
                if (_addBuddyResultEventArgsCol == null)
                    return (_addBuddyResultEventArgsCol = new List<AddBuddyResultEventArgs>());
                else
                    return _addBuddyResultEventArgsCol;
            }
        }

        #endregion

        #region user event handle routine ........
        /// <summary>
        /// server push me AddBuddyRequest 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddBuddyRequestReceived(object sender, AddBuddyApplicationEventArgs e)
        {
            // The flag is set on this shared operation, which is used both for resolving the
            // contact and for fetching its details.
            AsyncBizOperation asyncOp = new AsyncBizOperation();
            asyncOp.IsZenmevioErrorHandled = true;

            //create contact not include in contact list
            Contact c = ((ContactList)_owner.ContactList).FindOrCreateContact(e.Uri, asyncOp);

            // Details arrive asynchronously. The timer tick polls for the nickname and internal id
            // instead of showing the window now.
            _owner.ContactList.AsyncGetContactInfoV4(c, false, asyncOp);//get nickname and basicservice

            // The detail fetch has already been started before this early return for this contact
            // type.
            if (c.Type == ContactType.Vodafone)//vodafone new friend ask need not notify 
                return;

            if (AddBuddyRequestProposerCol.Contains(c))//the same one add me serval times in a short period 
                return;
            else
                AddBuddyRequestProposerCol.Add(c);

            // Description, mobile flag and invitePhrase are kept so the form can be built later,
            // when the tick finds the contact ready.
            AddBuddyRequestCol.Add(new AddBuddyRequest(c, e.Desc, e.IsByMobileNo, e.invitePhrase));

            ShowWindow();
        }

        /// <summary>
        /// 添加好友 手机添加好友 vodafone添加好友发起通知窗口，
        /// </summary>
        public void ShowWindow()
        {
            // While not online, both queues keep their items until a later call made while online.
            if (_owner.Status != UserAccountStatus.Online)
                return;

            if (_addBuddyRequestCol != null)
            {
                // Registered whenever the request list exists, even if it is empty; the tick then
                // unregisters itself.
                GlobalTimer.Register(addBuddyApplication_onTick, 30);
            }

            if (_addBuddyResultEventArgsCol != null)
            {
                // Walks backwards so that removing the current item never shifts an index not yet
                // visited; results therefore show newest first.
                for (int i = AddBuddyResultEventArgsCol.Count - 1; i >= 0; i--)
                {
                    showNotifyWnd_AddBuddyResult(AddBuddyResultEventArgsCol[i]);
                    AddBuddyResultEventArgsCol.Remove(AddBuddyResultEventArgsCol[i]);
                }
            }
        }

        // we can not know when the contact(user or stranger resolved and get their nicename) is usefull,
        private void addBuddyApplication_onTick(object sender, EventArgs e)
        {
            // Any path that leaves this true ends with the timer unregistered, including an
            // exception and the path that shows a window.
            bool isLast = true;

            try
            {
                // Going offline discards pending requests and results instead of keeping them for
                // later.
                if (_owner.Status != UserAccountStatus.Online)
                {
                    _addBuddyRequestCol = null;
                    _addBuddyResultEventArgsCol = null;
                    return;
                }

                if (_addBuddyRequestCol == null)
                    return;

                foreach (AddBuddyRequest requestInfo in AddBuddyRequestCol)
                {
                    // A request is ready only once the asynchronous fetch has filled the nickname
                    // and the contact has a non-empty internal id; unready requests stay queued.
                    if (((PropertyDictionary)requestInfo.Contact.PersonalInfo)["nickname"] != null && !string.IsNullOrEmpty(requestInfo.Contact.InternalId))
                    {
                        showWindows_AddBuddy(requestInfo.Contact, requestInfo.Desc, requestInfo.IsByMobileNo, requestInfo.invitePhrase);

                        ((ContactList)_owner.ContactList).SaveAddbuddyMessage(ContactHistoryMessage.RecordReceiveAddBuddyApplication(_owner, requestInfo.Contact, requestInfo.IsByMobileNo) as IMessage);

                        //remove 
                        AddBuddyRequestCol.Remove(requestInfo);
                        // Returning right after Remove keeps the foreach from touching the
                        // modified list. The timer is also unregistered here, so remaining
                        // requests wait for the next ShowWindow, which each form's close handler
                        // calls.
                        return; //a window for one times 
                    }
                }

                // Reached only when no request was ready; the timer keeps running so the next tick
                // polls again.
                if (AddBuddyRequestCol.Count > 0)
                    isLast = false;

            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so a bad request cannot take down the timer callback;
                // the finally still unregisters the timer.
                ClientLogger.WriteException(ex);
            }
            finally
            {
                if (isLast)
                    GlobalTimer.Unregister(addBuddyApplication_onTick);
            }
        }

        /// <summary>
        /// Opens the request form and queues a matching popup whose click restores the form. The
        /// branch is chosen first by the URI kind, then by the mobile flag.
        /// </summary>
        private void showWindows_AddBuddy(Contact c, string desc, bool isByMobileNo, int? invitePhrase)
        {

            NotifyWindowAddBuddyRequest wnd;

            if (!c.Uri.IsVodafoneUri)
            {
                if (isByMobileNo) //手机添加
                {

                    // This form is not set to minimized, unlike the other two branches.
                    ReceiveRequestByMobileNoForm addBuddyForm = new ReceiveRequestByMobileNoForm(_iFrameworkWindow, c, desc, invitePhrase);

                    // Closing the form frees the proposer for new requests and calls ShowWindow so
                    // the timer resumes for requests still queued.
                    addBuddyForm.FormClosed += delegate (object sender, FormClosedEventArgs e)
                    {
                        AddBuddyRequestProposerCol.Remove(c);
                        ShowWindow();
                    };
                    addBuddyForm.Show(_iFrameworkWindow.MainWindow);

                    ControlHelper.FlashWindow(addBuddyForm);

                    // Only this branch passes the contact's mobile number to the popup.
                    wnd = new NotifyWindowAddBuddyRequest(c, desc, ((PersonalInfoBase)c.PersonalInfo).MobileNo, null);
                    wnd.IsDrawEmotion = _owner.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;

                    wnd.ContentClick += delegate (object sender, NotifyWindowEventArgs e)
                    {
                        addBuddyForm.Activate();
                        addBuddyForm.WindowState = FormWindowState.Normal;
                        wnd.Close();
                    };
                }
                else
                {
                    ReceiveRequestBySIDForm addBuddyForm = new ReceiveRequestBySIDForm(_iFrameworkWindow, c, desc, invitePhrase);
                    addBuddyForm.WindowState = FormWindowState.Minimized;

                    addBuddyForm.FormClosed += delegate (object sender, FormClosedEventArgs e)
                    {
                        AddBuddyRequestProposerCol.Remove(c);
                        ShowWindow();
                    };
                    addBuddyForm.Show(_iFrameworkWindow.MainWindow);

                    ControlHelper.FlashWindow(addBuddyForm);//闪动任务栏

                    wnd = new NotifyWindowAddBuddyRequest(c, desc, null, null);
                    wnd.IsDrawEmotion = _owner.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;

                    wnd.ContentClick += delegate (object sender, NotifyWindowEventArgs e)
                    {
                        addBuddyForm.Activate();
                        addBuddyForm.WindowState = FormWindowState.Normal;
                        wnd.Close();
                    };
                }
            }
            else //vodafone
            {
                ReceiveRequestVodafoneForm addBuddyForm = new ReceiveRequestVodafoneForm(_iFrameworkWindow, c);
                addBuddyForm.WindowState = FormWindowState.Minimized;

                // Unlike the other branches, closing this form does not call ShowWindow, so other
                // queued requests wait for the next trigger.
                addBuddyForm.FormClosed += delegate (object sender, FormClosedEventArgs e)
                {
                    AddBuddyRequestProposerCol.Remove(c);
                };
                addBuddyForm.Show(_iFrameworkWindow.MainWindow);
                ControlHelper.FlashWindow(addBuddyForm);

                wnd = new NotifyWindowAddBuddyRequest(c, desc, null, null);
                wnd.IsDrawEmotion = _owner.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;

                wnd.ContentClick += delegate (object sender, NotifyWindowEventArgs e)
                {
                    addBuddyForm.Activate();
                    addBuddyForm.WindowState = FormWindowState.Normal;
                    wnd.Close();
                };
            }

            // The popup is queued only after its click handler is attached, for all three
            // branches.
            NotifyWindowManager.Add(wnd);

            // Set only after the form and popup hold the stranger.
            if (c.Type == ContactType.Stranger)
                ((Stranger)c).CanDispose = true;
          
        }

        /// <summary>
        /// Decides whether a contact coming online gets a popup. It is blocked by the owner's own
        /// state (offline, InvisableEx, Sleep), by a relation other than Bothway, by the contact
        /// being blocked, or by the OnlineNotify setting.
        /// </summary>
        public bool AllowPresenceChangedNotifyWindow(Contact c)
        {
            if (_owner.Presence.IsOffline || _owner.Presence.MainPresence == MainPresence.InvisableEx
                || _owner.Presence.MainPresence == MainPresence.Sleep)
                return false;


            int? status = c.RelationStatus;
            if (status != (int)ContactRelationStatus.Bothway || !status.HasValue)
                return false;

            if (c.IsBlocked)
                return false;

            // Setting 1 turns popups off for everyone; setting 2 limits them to contacts whose own
            // OnlineNotify flag is true; any other value allows all that reached here.
            if (_owner.Configuration.UserSetting.OnlineNotify == 1)
                return false;

            if (_owner.Configuration.UserSetting.OnlineNotify == 2 && !c.OnlineNotify.Value)
                return false;

            return true;
        }

        /// <summary>
        /// Separate from the popup check, so a sound can play even when the popup is suppressed,
        /// for example with OnlineNotify set to 1.
        /// </summary>
        public bool AllowPlaySound(Contact c)
        {
            if (c.IsBlocked)
                return false;

            if (!_owner.Configuration.UserSetting.SoundSetting.OnlineEnabled)
                return false;

            if (_owner.Presence.IsBusy)
                return false;

            return true;
        }

        public void ContactPresenceChanged_NotifyWnd(Contact c, PropertiesChangedEventArgs e)
        {
            try
            {
                // Returns unless the contact is now online and its presence is not the logon one.
                if (c.Presence.IsLogonPresence ||  !c.Presence.IsOnline)
                    return;

                if (e.ContainsProperty("value"))
                {
                    int oldSt, newSt;
                    // If the property is not a ChangedValuePair<int>, prop is null; the resulting
                    // exception is caught and logged below.
                    ChangedValuePair<int> prop = e["value"] as ChangedValuePair<int>;

                    oldSt = prop.OldValue;
                    newSt = prop.NewValue;

                    // This goes on only when the old state was not online, the state really
                    // changed, and the new state is known and online: the queue is drained a tick
                    // later, so a step to SMS-online queued with the step to online is not a second
                    // notice.
                    if (MainPresenceHelper.IsOnline((MainPresence)oldSt)//offline -> online 
                        || newSt == oldSt || newSt == (int)MainPresence.Unknown || !MainPresenceHelper.IsOnline((MainPresence)newSt))
                        return;

                    if (AllowPresenceChangedNotifyWindow(c))
                    {
                        // The click handler is attached after Add, unlike in the other methods; it
                        // still applies to later clicks.
                        ContactOnlineStatusChangedNotify wnd = new ContactOnlineStatusChangedNotify(c);
                        wnd.IsDrawEmotion = _owner.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;
                        NotifyWindowManager.Add(wnd);

                        wnd.ContentClick += delegate (object sender, NotifyWindowEventArgs e1)
                        {
                            _iFrameworkWindow.ConversationManager.StartConversation(_iFrameworkWindow.MainWindow, ConversationOperation.Unknown, c.Uri.Raw);
                            wnd.Close();
                        };
                    }

                    if (AllowPlaySound(c))
                    {
                        playOnlineNotifySound();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// A missing or empty path fails File.Exists and plays nothing. Any playback exception is
        /// swallowed so a bad sound file never breaks presence handling.
        /// </summary>
        private void playOnlineNotifySound()
        {
            try
            {
                string filePath = _owner.Configuration.UserSetting.SoundSetting.OnlineNotify;
                if (File.Exists(filePath))
                {
                    using (SoundPlayer s = new SoundPlayer(filePath))
                        s.Play();
                }
            }
            catch { }
        }

        /// <summary>
        /// Queues first so that, while offline, the result is kept for a later ShowWindow instead
        /// of being lost.
        /// </summary>
        public void AddNotifyWnd_AddBuddyResult(AddBuddyResultEventArgs e)
        {
            AddBuddyResultEventArgsCol.Add(e);
            ShowWindow();
        }

        /// <summary>
        /// AddBuddyResponse handle routine
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showNotifyWnd_AddBuddyResult(AddBuddyResultEventArgs e)
        {
            Contact c = e.Contact;
            // A fresh operation is used here, so errors from this fetch are not marked as handled
            // as in AddBuddyRequestReceived.
            _owner.ContactList.AsyncGetContactInfoV4(c, false, new AsyncBizOperation());

            //mibile & agreed --> notify 
            if (c is MobileBuddy && c.RelationStatus == (int)ContactRelationStatus.Bothway)
            {
                // Agreed mobile buddies get a feedback form as well as a popup, throttled through
                // their own queue.
                AgreeMobileBuddyEventArgsCol.Add(e);
                handleArgeeMobileBuddy();
                return;

            }
            //pc or mobile, agressed or refusedf
            if (!(c.RelationStatus != (int)ContactRelationStatus.Bothway) || !(c.RelationStatus != 2))
            {
                // The condition above reduces to a relation status equal to Bothway or to 2. Any
                // other status, such as a refusal not coded as 2, gets no popup.
                NotifyWindowAddBuddyResult wnd = null;

                if (string.IsNullOrEmpty(e.Reason))
                {
                    wnd = new NotifyWindowAddBuddyResult(c, e.IsByMobileNo, null);
                }
                else
                {
                    wnd = new NotifyWindowAddBuddyResult(c, e.IsByMobileNo, null, e.Reason);
                }

                wnd.IsDrawEmotion = _owner.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;

                wnd.ContentClick += delegate (object sender, NotifyWindowEventArgs e1)
                {
                    _iFrameworkWindow.ConversationManager.StartConversation(_iFrameworkWindow.MainWindow, ConversationOperation.Unknown, c.Uri.Raw);
                    wnd.Close();
                };

                NotifyWindowManager.Add(wnd);
            }
        }

        /// <summary>
        /// Shows the oldest queued agreement. Each form's close handler decrements the count and
        /// calls back in here, so the queue drains as forms close. Example: with six forms open the
        /// count is 6, 6 &gt; 5 returns, and the entry waits until one closes.
        /// </summary>
        private void handleArgeeMobileBuddy()
        {
            if (AgreeMobileBuddyEventArgsCol.Count <= 0)
                return;

            if (_currentDisplayAgreeMobileBuddy > MaxDisplayAgreeMobileBuddy)
                return;

            AddBuddyResultEventArgs e = AgreeMobileBuddyEventArgsCol[0];
            AgreeMobileBuddyEventArgsCol.RemoveAt(0);
            _currentDisplayAgreeMobileBuddy++;

            NotifyWindowAddBuddyResult wnd = null;

            if (string.IsNullOrEmpty(e.Reason))
            {
                wnd = new NotifyWindowAddBuddyResult(e.Contact, e.IsByMobileNo, null);
            }
            else
            {
                wnd = new NotifyWindowAddBuddyResult(e.Contact, e.IsByMobileNo, null, e.Reason);
            }

            wnd.IsDrawEmotion = _owner.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;

            wnd.ContentClick += delegate (object sender, NotifyWindowEventArgs e1)
            {
                string uri = string.Empty;

                // The contact may have been replaced in the list since the result arrived. Looking
                // it up by internal id prefers its current URI, with the event's URI as a
                // fallback.
                if (!(string.IsNullOrEmpty(e.Contact.InternalId)))
                {
                    Contact c2 = ((ContactList)_owner.ContactList).FindContactByInternalID(e.Contact.InternalId);
                    if (c2 != null)
                        uri = c2.Uri.Raw;
                }

                if (string.IsNullOrEmpty(uri))
                    uri = e.Contact.Uri.Raw;

                _iFrameworkWindow.ConversationManager.StartConversation(_iFrameworkWindow.MainWindow, ConversationOperation.Unknown, uri);
                wnd.Close();
            };

            NotifyWindowManager.Add(wnd);
            // The cast holds because only MobileBuddy contacts are queued here.
            AddMobileBuddyFeedbackForm addMobileBuddyFeedbackForm = new AddMobileBuddyFeedbackForm(_iFrameworkWindow, (MobileBuddy)e.Contact);
            addMobileBuddyFeedbackForm.WindowState = FormWindowState.Minimized;
            addMobileBuddyFeedbackForm.FormClosed += delegate (object sender, FormClosedEventArgs e1)
            {
                _currentDisplayAgreeMobileBuddy--;
                handleArgeeMobileBuddy();
            };
            addMobileBuddyFeedbackForm.Show(_iFrameworkWindow.MainWindow);
            ControlHelper.FlashWindow(addMobileBuddyFeedbackForm, 5);
        }



        #endregion

        #region Nested Types

        /// <summary>
        /// Holds what arrived with a friend request until the tick can build the form. Desc and
        /// invitePhrase are passed through unchanged to the request forms.
        /// </summary>
        internal class AddBuddyRequest
        {
            public AddBuddyRequest(Contact c, string desc, bool isByMobileNo, int? invitePhrase)
            {
                _contact = c;
                _desc = desc;
                _isByMobileNo = isByMobileNo;
                _invitePhrase = invitePhrase;
            }

            private Contact _contact;
            public Contact Contact
            {
                get { return _contact; }
                set { _contact = value; }
            }

            private string _desc;
            public string Desc
            {
                get { return _desc; }
                set { _desc = value; }
            }

            private bool _isByMobileNo = false;
            public bool IsByMobileNo
            {
                get { return _isByMobileNo; }
                set { _isByMobileNo = value; }
            }

            private int? _invitePhrase = null;
            public int? invitePhrase
            {
                get { return _invitePhrase; }
                set { _invitePhrase = value; }
            }
        }
        #endregion
    }

}
