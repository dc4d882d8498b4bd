namespace WelreTia.ConversationFilter
{
    /// <summary>
    /// Rates the links shown in conversations. The white and black URL lists come from a
    /// link-checking service; none is reachable from this client, so every link is rated
    /// Unknown (found in neither list) and shown without a security icon.
    /// </summary>
    public class FilterManager
    {
        private readonly User _owner;

        public FilterManager(User owner)
        {
            _owner = owner;
        }

        public URLSecurityLevel GetURLSecurityLevel(string url)
        {
            return URLSecurityLevel.Unknown;
        }
    }
}
