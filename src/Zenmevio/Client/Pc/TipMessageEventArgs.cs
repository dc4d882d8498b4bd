/*
 * Event data carrying the text that ProvisionWizard shows in its tip label; Tip stays empty unless
 * it is set.
 */
using System;

namespace Zenmevio.Client.Pc
{
    public class TipMessageEventArgs : EventArgs
    {
        private string _Tip = string.Empty;
        public TipMessageEventArgs() { }
        public TipMessageEventArgs(string tip)
        {
            _Tip = tip;
        }

        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; }
        }
    }
}
