// ZenmevioServer: the HTTP side of the options' connection test. Through an HTTP proxy the test
// fetches tc.htm beside the HTTP tunnel and beside the SSI sign-in (ConnectionManagerImp
// QueryTestPage); any answer with a success status passes.
namespace ZenmevioServer
{
    public partial class Server
    {
        private static bool IsTestPage(string path)
        {
            return path.Equals("/ht/tc.htm", System.StringComparison.OrdinalIgnoreCase)
                || path.Equals("/ssi/tc.htm", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
