/*
 * Carries the subscription result on top of the shared HTTP result fields. It holds whether the
 * user is fresh and whether free, the free end month, a URI and a session id. The constructor sets
 * the three strings to empty, and the two flags start false.
 */
using System;

namespace WelreTia
{
    public class SubscribeEventArgs : HttpAppEventArgs
    {
        private bool _isFreshUser;
        private bool _isFreeUser;
        private string _freeEndMonth;
        private string _uri;
        
        /// <summary>
        /// _sid is declared below the constructor but is still assigned here, because field
        /// declaration order does not matter for assignments in a constructor.
        /// </summary>
        public SubscribeEventArgs()
        {
            _freeEndMonth = string.Empty;
            _uri = string.Empty;
            _sid = string.Empty;

        }

        /// <summary>
        /// Shares its name with the IsFreshUser flag in ProvsionData, which also starts false.
        /// </summary>
        public bool IsFreshUser
        {
            get
            {
                return _isFreshUser;
            }
            set
            {
                _isFreshUser = value;
            }
        }

        public bool IsFreeUser
        {
            get
            {
                return _isFreeUser;
            }
            set
            {
                _isFreeUser = value;
            }
        }


        public string FreeEndMonth
        {
            get
            {
                return _freeEndMonth;
            }
            set
            {
                _freeEndMonth = value;
            }
        }
		
        public string Uri
        {
            get
            {
                return _uri;
            }
            set
            {
                _uri = value;
            }
        }

        private string _sid;
        public string Sid
        {
            get
            {
                return _sid;
            }
            set
            {
                _sid = value;
            }
        }

    }
}
