// Stand-in for the Outlook COM interop assembly (Microsoft.Office.Interop.Outlook), which no
// package registry serves and which needs Outlook installed. Only the members the Outlook
// contact importer calls. No Outlook is registered on this machine, so starting it fails the
// way the real interop does when Outlook is missing (class not registered), and the import
// wizard reports that the contacts could not be read.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderContacts = 10
    }

    public interface Application
    {
        NameSpace Session { get; }
    }

    public class ApplicationClass : Application
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public ApplicationClass()
        {
            throw new COMException("Microsoft Office Outlook is not installed.", REGDB_E_CLASSNOTREG);
        }

        public NameSpace Session
        {
            get { return null; }
        }
    }

    public interface NameSpace
    {
        MAPIFolder GetDefaultFolder(OlDefaultFolders folderType);
    }

    public interface MAPIFolder
    {
        Items Items { get; }
        Folders Folders { get; }
    }

    public interface Items : IEnumerable
    {
        int Count { get; }
    }

    public interface Folders : IEnumerable
    {
    }

    public interface ContactItem
    {
        string MobileTelephoneNumber { get; }
        string BusinessTelephoneNumber { get; }
        string HomeTelephoneNumber { get; }
        string BusinessFaxNumber { get; }
        string AssistantTelephoneNumber { get; }
        string Business2TelephoneNumber { get; }
        string Home2TelephoneNumber { get; }
        string LastName { get; }
        string FirstName { get; }
        string NickName { get; }
        string JobTitle { get; }
        string CompanyName { get; }
        string BusinessAddressCountry { get; }
        string BusinessAddressState { get; }
        string BusinessAddressCity { get; }
        string BusinessAddressStreet { get; }
        string BusinessAddressPostalCode { get; }
        string HomeAddressCountry { get; }
        string HomeAddressState { get; }
        string HomeAddressCity { get; }
        string HomeAddressStreet { get; }
        string HomeAddressPostalCode { get; }
        string Email1Address { get; }
    }
}
