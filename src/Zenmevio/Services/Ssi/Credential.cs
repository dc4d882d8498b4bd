/*
 * Holds a credential record and the sign-in details decoded from raw credential bytes. SignInInfo
 * stays null until GetSignInInfoFromCredential decodes through BinarySerializer and caches the
 * result.
 */
namespace Zenmevio.Services.Ssi
{
    public class Credential
    {
        private CredentialStruct _credStruct;

        public ISignInInfo SignInInfo
        {
            get{return _signInInfo;}
        }
        public CredentialStruct CredSturct
        {
            get{return _credStruct;}
            set{_credStruct = value;}
        }

        private SignInInfo _signInInfo=null;
        public Credential()
        {
        }


        public ISignInInfo GetSignInInfoFromCredential(byte[] credential)
        {
            byte[] buff = credential;
            _signInInfo = BinarySerializer.GetSignInInfoStruct(buff);

            return SignInInfo;
        }

    }
}
