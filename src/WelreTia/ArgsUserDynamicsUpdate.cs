/*
 * Wraps one UserDynamics object as the payload of an update event; the constructor sets it, and it
 * is read-only afterwards.
 */
using System;
using WelreTia.Blog;

namespace WelreTia
{
    public class ArgsUserDynamicsUpdate : EventArgs
    {
        private UserDynamics _UserDynamics;

        public ArgsUserDynamicsUpdate(UserDynamics ud)
        {
            _UserDynamics = ud;
        }

        public UserDynamics UserDynamics
        {
            get { return _UserDynamics; }
        }
    }
}
