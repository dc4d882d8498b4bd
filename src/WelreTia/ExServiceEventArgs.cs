/*
 * Event arguments that carry one ZenmevioService, with ServiceID read from that service's ID on
 * every access.
 */
namespace WelreTia
{
    public class ExServiceEventArgs : System.EventArgs
    {
        private ZenmevioService _service;

        internal ExServiceEventArgs( ZenmevioService service )
        {
            _service = service;
        }

        public ZenmevioService Service
        {
            get { return _service; }
        }

        public string ServiceID
        {
            get { return Service.ID; }
        }
    }
}
