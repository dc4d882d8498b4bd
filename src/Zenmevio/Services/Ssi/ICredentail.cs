/*
 * Read-only contract exposing decoded sign-in details and the raw credential record.
 */
namespace Zenmevio.Services.Ssi
{
    public interface ICredentail
    {
        ISignInInfo SignInInfo { get; }

        CredentialStruct CredSturct { get; }
    }
}
