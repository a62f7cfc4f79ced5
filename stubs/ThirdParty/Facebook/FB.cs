// Stand-in for the Facebook SDK for Unity (third-party Unity asset, namespace Facebook): nobody is
// logged in; a login or request answers its callback with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public static class FB
    {
        private const string NotAvailable = "Facebook is not available";

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static string UserId
        {
            get { return string.Empty; }
        }

        public static void Login(string scope, Action<FBResult> callback)
        {
            if (callback != null)
            {
                callback(new FBResult(NotAvailable));
            }
        }

        public static void Logout()
        {
        }

        public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, string[] recipients,
            int? maxRecipients, string data, string title, Action<FBResult> callback)
        {
            if (callback != null)
            {
                callback(new FBResult(NotAvailable));
            }
        }

        public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
            string picture, string mediaSource, string actionName, string actionLink, string reference)
        {
        }
    }

    public class FBResult
    {
        public FBResult(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }
        public string Text { get; private set; }
        public Texture2D Texture { get; private set; }
    }
}
