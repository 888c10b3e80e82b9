// The Facebook stand-in's host side (no SDK API): the host sets the user a login gives, other users' profiles, incoming app requests and the app link, and reads what was sent and shared.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FacebookHost
    {
        public sealed class SentRequest
        {
            public readonly string Title, Message, Data;

            public SentRequest(string title, string message, string data)
            {
                Title = title;
                Message = message;
                Data = data;
            }
        }

        internal static string loginId;
        internal static string loggedInId;
        internal static string appLink;
        internal static readonly Dictionary<string, string[]> profiles = new Dictionary<string, string[]>();
        internal static readonly List<KeyValuePair<string, string>> incomingRequests = new List<KeyValuePair<string, string>>();
        internal static readonly List<SentRequest> sentRequests = new List<SentRequest>();
        internal static readonly List<string> sharedLinks = new List<string>();

        /// <summary>Not initialized, nobody logged in or to log in, no profiles, requests, link or sent items.</summary>
        public static void Reset()
        {
            FB.IsInitialized = false;
            loginId = loggedInId = appLink = null;
            profiles.Clear();
            incomingRequests.Clear();
            sentRequests.Clear();
            sharedLinks.Clear();
        }

        /// <summary>The user the next login gives (null: the login is cancelled); also a known profile.</summary>
        public static void SetUser(string id, string firstName, string name)
        {
            loginId = id;
            if (id != null) AddUser(id, firstName, name);
        }

        /// <summary>Another user's profile (e.g. a challenger), readable by id.</summary>
        public static void AddUser(string id, string firstName, string name) { profiles[id] = new[] { id, firstName, name }; }

        /// <summary>An incoming app request of the logged-in user; data null for a plain invite.</summary>
        public static void AddAppRequest(string id, string data) { incomingRequests.Add(new KeyValuePair<string, string>(id, data)); }

        /// <summary>The link the app was opened with (null: none).</summary>
        public static void SetAppLink(string url) { appLink = url; }

        public static IList<SentRequest> SentRequests { get { return sentRequests.AsReadOnly(); } }

        public static IList<string> SharedLinks { get { return sharedLinks.AsReadOnly(); } }

        public static IList<KeyValuePair<string, string>> IncomingRequests { get { return incomingRequests.AsReadOnly(); } }
    }
}
