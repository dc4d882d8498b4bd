namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Row layout of the buddies of a ContactTreeCtrl: one row, or a second row for the mood
    /// phrase. normal and ShowAll are the names the dialogs use for the two.
    /// </summary>
    public enum ShowMode
    {
        SingleRow = 0,
        DoubleRow = 1,
        normal = SingleRow,
        ShowAll = DoubleRow
    }

    /// <summary>
    /// Index of a column of a ContactBuddyNode.
    /// </summary>
    public enum BuddyColumnTypeEnum
    {
        OnlineStatusImage = 0,
        UpdateInfoImage = 1,
        BuddyImage = 2,
        NickNameText = 3,
        MoodPhraseText = 4,
        CrbtToMeImage = 5,
        CrbtToMeText = 6,
        CrbtToBuddyImage = 7,
        CrbtToBuddyText = 8,
        MobileStatusImage = 9,
        StatusText = 10
    }

    /// <summary>
    /// Column index used by ContactTreeCtrl.SetBuddy; the same indexes as BuddyColumnTypeEnum.
    /// </summary>
    public enum ContactTreeBuddyColumn
    {
        OnlineStatusImage = 0,
        UpdateInfoImage = 1,
        BuddyImage = 2,
        NickNameText = 3,
        MoodPhraseText = 4,
        CrbtToMeImage = 5,
        CrbtToMeText = 6,
        CrbtToBuddyImage = 7,
        CrbtToBuddyText = 8,
        MobileStatusImage = 9,
        StatusText = 10
    }

    /// <summary>
    /// Index of a column of a ContactGroupNode.
    /// </summary>
    public enum GroupColumnEnum
    {
        GroupName = 0,
        OnlineStatistic = 1
    }

    /// <summary>
    /// One numbering for the columns of buddy and group rows: buddy columns 0 to 9 keep their
    /// index, the two group columns are 10 and 11, and the buddy status text (index 10) is 12.
    /// </summary>
    public enum ColumnTypeEnum
    {
        OnlineStatusImage = 0,
        UpdateInfoImage = 1,
        BuddyImage = 2,
        NickNameText = 3,
        MoodPhraseText = 4,
        CrbtToMeImage = 5,
        CrbtToMeText = 6,
        CrbtToBuddyImage = 7,
        CrbtToBuddyText = 8,
        MobileStatusImage = 9,
        GroupName = 10,
        OnlineStatistic = 11,
        StatusText = 12
    }

    /// <summary>
    /// Where a node goes among its siblings.
    /// </summary>
    public class NodeKey
    {
        private int _indexOfOwner;

        public NodeKey(int indexOfOwner)
        {
            _indexOfOwner = indexOfOwner;
        }

        public int IndexOfOwner
        {
            get { return _indexOfOwner; }
            set { _indexOfOwner = value; }
        }
    }

    /// <summary>
    /// Theme file names of the contact tree.
    /// </summary>
    public static class TreePara
    {
        public const string UpdateInfoImageFileName = "UpdateBuddyInfo.png";
    }

    public delegate void NodeAfterCheck(object sender, BuddySelectionTreeCheckEventArgs e);
}
