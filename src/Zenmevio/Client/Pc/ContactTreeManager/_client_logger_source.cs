namespace Zenmevio.Client.Pc.ContactTreeManager
{
    /// <summary>
    /// Levels the contact-tip pages log their failures at, as the ringback-tone page does with
    /// its literals: 10 for the tip itself, 20 for a page's own service.
    /// </summary>
    internal enum _client_logger_source
    {
        source_contact_tip_signature = 10,
        source_contact_tip_feike = 20
    }
}
