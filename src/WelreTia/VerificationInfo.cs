/*
 * Mutable container for a verification challenge: the challenge id, the code the user entered, the
 * challenge image, and the previous image and id. The event-args class hands one instance to
 * handlers.
 */
using System;
using System.Drawing;

namespace WelreTia {
    public class VerificationInfo {
        private string _id;
        private string _code;
        private Image _picture;
        private Image _lastPicture;
        private string _lastId;

        public Image LastPicture {
            get { return _lastPicture; }
            set { _lastPicture = value; }
        }

        public string LastId {
            get { return _lastId; }
            set { _lastId = value; }
        }

        public Image Picture {
            get { return _picture; }
            set { _picture = value; }
        }

        public string Value {
            get {
                // Never returns null: an unset or null code reads as "".
                return _code ?? ""; ;
            }
            set { _code = value; }
        }

        public string Id {
            get { return _id; }
            set { _id = value; }
        }
    }

    public class VerificationRecivedEventArgs : EventArgs {
        VerificationInfo verification;
        public VerificationInfo VerificationInfo {
            get { return verification; }
        }

        public VerificationRecivedEventArgs(VerificationInfo info) {
            // Keeps the reference passed in, so handlers see later changes to the same instance.
            verification = info;
        }
    }
}
