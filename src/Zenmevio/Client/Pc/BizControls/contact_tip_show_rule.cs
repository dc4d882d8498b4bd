/*
 * Works out which sections of a contact tip (user info, mood phrase, fei ke, crbt) are shown,
 * which are expanded, and how many text lines each may use, based on which kinds of data are
 * present and the tip's user type. A caller fills a contact_tip_show_rule_params and passes it to
 * CalPageLineMax, which returns a new contact_tip_show_rule_revals. The list overload then hands
 * that one result object by reference to every page's CalPageLines. Each page reads its own limits
 * and flags from it, and a page may change it before the next page in the list reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Input to the show rule. The Has* flags say which sections have data. With the parameterless
    /// constructor only HasUserInfo starts true.
    /// </summary>
    public class contact_tip_show_rule_params
    {
        protected ContactTipUserType _usertype;
        protected bool _userinfo = true;
        protected bool _moodphrase = false;
        protected bool _feike = false;
        protected bool _crbt = false;

        public ContactTipUserType UserType { get { return _usertype; } set { _usertype = value; } }
        public bool HasUserInfo { get { return _userinfo; } set { _userinfo = value; } }
        public bool HasMoodPhrase { get { return _moodphrase; } set { _moodphrase = value; } }
        public bool HasFeiKe { get { return _feike; } set { _feike = value; } }
        public bool HasCrbt { get { return _crbt; } set { _crbt = value; } }

        public contact_tip_show_rule_params() { } 

        public contact_tip_show_rule_params(ContactTipUserType usertype, bool userinfo, bool moodphrase, bool feike, bool crbt )
        {
            _usertype = usertype;
            _userinfo = userinfo;
            _moodphrase = moodphrase;
            _feike = feike;
            _crbt = crbt;
        }
    }

    /// <summary>
    /// Output of the show rule. Each section has a minimum line count, a maximum line count, a
    /// visible flag and an expanded flag. Before any rule runs, user info is 5/5 lines, visible and
    /// expanded, and every other section is 0/0 lines and hidden.
    /// </summary>
    public class contact_tip_show_rule_revals
    {
        private int m_min_userinfo_lines = 5;
        private int m_max_userinfo_lines = 5;
        private bool m_userinfo_visible = true;
        private bool m_userinfo_expanded = true;

        public int MinUserInfoLines { get { return m_min_userinfo_lines; } set { m_min_userinfo_lines = value; } }
        public int MaxUserInfoLines { get { return m_max_userinfo_lines; } set { m_max_userinfo_lines = value; } }
        public bool UserInfoVisible { get { return m_userinfo_visible; } set { m_userinfo_visible = value; } }
        public bool UserInfoExpanded { get { return m_userinfo_expanded; } set { m_userinfo_expanded = value; } }

        private int m_min_moodphrase_lines  = 0;
        private int m_max_moodphrase_lines = 0;
        private bool m_moodphrase_visible = false;
        private bool m_moodphrase_expanded = false;

        public int MinMoodPhraseLines { get { return m_min_moodphrase_lines; } set { m_min_moodphrase_lines = value; } }
        public int MaxMoodPhraseLines { get { return m_max_moodphrase_lines; } set { m_max_moodphrase_lines = value; } }
        public bool MoodPhraseVisible { get { return m_moodphrase_visible; } set { m_moodphrase_visible = value; } }
        public bool MoodPhraseExpanded { get { return m_moodphrase_expanded; } set { m_moodphrase_expanded = value; } }

        private int m_min_feike_lines = 0;
        private int m_max_feike_lines = 0;
        private bool m_feike_visible = false;
        private bool m_feike_expanded = false;
        private bool m_feike_guide = false;

        public int MinFeiKeLines { get { return m_min_feike_lines; } set { m_min_feike_lines = value; } }
        public int MaxFeiKeLines { get { return m_max_feike_lines; } set { m_max_feike_lines = value; } }
        public bool FeiKeVisible { get { return m_feike_visible; } set { m_feike_visible = value; } }
        public bool FeiKeExpanded { get { return m_feike_expanded; } set { m_feike_expanded = value; } }  
        /// <summary>
        /// The mood phrase page reads this flag to switch to its text-only layout; CalPageLineMax
        /// never sets it.
        /// </summary>
        public bool FeiKeGuide { get { return m_feike_guide; } set { m_feike_guide = value; } }

        private int m_min_crbt_lines = 0;
        private int m_max_crbt_lines = 0;
        private bool m_crbt_visible = false;
        private bool m_crbt_expanded = false;

        public int MinCrbtLines { get { return m_min_crbt_lines; } set { m_min_crbt_lines = value; } }
        public int MaxCrbtLines { get { return m_max_crbt_lines; } set { m_max_crbt_lines = value; } }
        public bool CrbtVisible { get { return m_crbt_visible; } set { m_crbt_visible = value; } }
        public bool CrbtExpanded { get { return m_crbt_expanded; } set { m_crbt_expanded = value; } }

        public contact_tip_show_rule_revals() { }
        
    }

    public class contact_tip_show_rule
    {
        /// <summary>
        /// Sets fixed line limits first, then picks one of eight branches by the exact mix of Has*
        /// flags. Each branch names which sections are visible and which are expanded. Example:
        /// user info, fei ke and mood phrase present, crbt absent, gives user info, mood phrase and
        /// fei ke visible, crbt hidden, and fei ke and user info expanded.
        /// </summary>
        public static contact_tip_show_rule_revals CalPageLineMax(contact_tip_show_rule_params _tipshowruleparams)
        {
            contact_tip_show_rule_revals revals = new contact_tip_show_rule_revals();

            try
            {
                // These limits are the same for every input. Only visibility and expansion depend
                // on the params.
                revals.MinUserInfoLines = revals.MaxUserInfoLines = 5;
                revals.MinMoodPhraseLines = 2;
                revals.MaxMoodPhraseLines = 5;
                revals.MinFeiKeLines = 1;
                revals.MaxFeiKeLines = 4;
                revals.MinCrbtLines = 1;
                revals.MaxCrbtLines = 4;

                // Every branch requires HasUserInfo. If it is false, no branch matches and the
                // result keeps its constructor defaults: user info visible and expanded, the other
                // sections hidden.
                if (_tipshowruleparams.HasUserInfo && _tipshowruleparams.HasFeiKe && _tipshowruleparams.HasMoodPhrase && _tipshowruleparams.HasCrbt)
                {
                    revals.FeiKeVisible = revals.CrbtVisible = revals.MoodPhraseVisible = revals.UserInfoVisible = true;
                    // For the owner_active_feike user type, crbt is hidden even though its data is
                    // present. Only the three branches where crbt starts visible do this.
                    if (_tipshowruleparams.UserType == ContactTipUserType.owner_active_feike)
                        revals.CrbtVisible = false;
                    revals.FeiKeExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && _tipshowruleparams.HasFeiKe && !_tipshowruleparams.HasMoodPhrase && _tipshowruleparams.HasCrbt)
                {
                    revals.FeiKeVisible = revals.CrbtVisible = revals.UserInfoVisible = true;
                    revals.MoodPhraseVisible = false;
                    if (_tipshowruleparams.UserType == ContactTipUserType.owner_active_feike)
                        revals.CrbtVisible = false;
                    revals.FeiKeExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && !_tipshowruleparams.HasFeiKe && _tipshowruleparams.HasMoodPhrase && _tipshowruleparams.HasCrbt)
                {
                    revals.MoodPhraseVisible = revals.CrbtVisible = revals.UserInfoVisible = true;
                    revals.FeiKeVisible = false;
                    if (_tipshowruleparams.UserType == ContactTipUserType.owner_active_feike)
                        revals.CrbtVisible = false;
                    // With no fei ke section, crbt takes the expanded slot next to user info.
                    revals.CrbtExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && _tipshowruleparams.HasFeiKe && _tipshowruleparams.HasMoodPhrase && !_tipshowruleparams.HasCrbt)
                {
                    revals.MoodPhraseVisible = revals.FeiKeVisible = revals.UserInfoVisible = true;
                    revals.CrbtVisible = false;
                    // When fei ke is present, the mood phrase stays collapsed and fei ke is
                    // expanded instead.
                    revals.MoodPhraseExpanded = false;
                    revals.FeiKeExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && !_tipshowruleparams.HasFeiKe && _tipshowruleparams.HasMoodPhrase && !_tipshowruleparams.HasCrbt)
                {
                    revals.MoodPhraseVisible = revals.UserInfoVisible = true;
                    revals.FeiKeVisible = revals.CrbtVisible = false;
                    // This is the only branch that expands the mood phrase, namely when it is the
                    // sole section besides user info.
                    revals.MoodPhraseExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && _tipshowruleparams.HasFeiKe && !_tipshowruleparams.HasMoodPhrase && !_tipshowruleparams.HasCrbt)
                {
                    revals.MoodPhraseVisible = revals.CrbtVisible = false;
                    revals.FeiKeVisible = revals.UserInfoVisible = true;
                    revals.FeiKeExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && !_tipshowruleparams.HasFeiKe && !_tipshowruleparams.HasMoodPhrase && _tipshowruleparams.HasCrbt)
                {
                    revals.MoodPhraseVisible = revals.FeiKeVisible = false;
                    revals.CrbtVisible = revals.UserInfoVisible = true;
                    revals.CrbtExpanded = true;
                    revals.UserInfoExpanded = true;
                }
                else if (_tipshowruleparams.HasUserInfo && !_tipshowruleparams.HasFeiKe && !_tipshowruleparams.HasMoodPhrase && !_tipshowruleparams.HasCrbt)
                {
                    revals.MoodPhraseVisible = revals.CrbtVisible = revals.FeiKeVisible = false;
                    revals.UserInfoVisible = true;
                    revals.UserInfoExpanded = true;
                }
            }
            catch (System.Exception e)
            {
                ErrorLog.WriteLog(e.Message);
            }

            return revals;
        }

        /// <summary>
        /// Computes the rule once, then passes the same result object by reference to each page in
        /// list order, with a null Graphics. A page that changes a flag affects the pages after it.
        /// For example, the mood phrase page clears MoodPhraseVisible when its text is empty.
        /// Returns true when a result exists.
        /// </summary>
        public static bool CalPageLineMax(contact_tip_show_rule_params _tipshowruleparams, List<contact_tip_page> _tippages )
        {
            contact_tip_show_rule_revals revals = CalPageLineMax(_tipshowruleparams);
            if (null != revals)
            {
                foreach (contact_tip_page page in _tippages)
                {
                    page.CalPageLines(null, _tipshowruleparams, ref revals);
                }
                return true;
            }
            return false;
        }
    }
}
