/*
 * Tokens of the callme request grammar, as in
 * 'fetion:chat?To=..&From=..&Source=..&Nickname=..&ToUri=..&FromUri=..&v=signature'. CallMe uses
 * them to split and validate requests, and every match against them is case-sensitive.
 */
using System;


namespace Zenmevio.Client.Pc
{
    static class CallMeKeyword
    {
        #region Keywords

        /// <summary>
        /// Must be the final parameter, since everything after it is read as the signature.
        /// </summary>
        public static readonly string ParamCheckMark = "&v=";
        public static class Char
        {
            public static readonly char Colon = ':';
            public static readonly char QuestionMark = '?';
            public static readonly char ParamDelimiter = '&';
            public static readonly char NameValueDelimiter = '=';
            /// <summary>
            /// Separates the id from the host in a URI for fetionID.
            /// </summary>
            public static readonly char Fetion = '@';
        }

        public static class Command
        {
            public const string CMD_CHAT = "chat";
        }
        public static class ParamName
        {
            public const string To_id = "To";
            public const string From_id = "From";
            public const string Source_st = "Source";
            public const string Nickname_st = "Nickname";
            public const string touri_id = "ToUri";
            public const string fromuri_id = "FromUri";
        }

        public static class Protocol
        {
            public const string Protocol_Fetion = "fetion";
        }

        #endregion Keywords
    }
}
