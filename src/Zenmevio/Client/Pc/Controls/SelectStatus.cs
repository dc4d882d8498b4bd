namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Where a RectTracker selection stands: nothing chosen yet, being dragged out, or chosen.
    /// The capture forms name the first and last states Ready/NotStarted and Finished.
    /// </summary>
    public enum SelectStatus
    {
        Empty = 0,
        Ready = Empty,
        NotStarted = Empty,
        Selecting,
        Selected,
        Finished = Selected
    }
}
