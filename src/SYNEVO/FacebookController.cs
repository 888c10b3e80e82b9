/*
 * Wraps one FacebookService for the game. It covers initialization with an optional completion
 * callback, login that refreshes every UI panel, reading the app link that may carry an incoming
 * challenge, invites, and posting a score or sending a challenge request with an encoded challenge
 * payload. Results of the service calls are mostly only logged, and most service errors go to
 * FbError, which logs them. It also acts as a game state whose Begin and Cleanup raise their
 * transition events at once and whose Run must never be called.
 */
using System;
using Happy.Facebook;
using Happy.Feedback_;
using Happy.Localization;
using UnityEngine;
using Norvatia;
using SYNEVO;

namespace SYNEVO
{
    public class FacebookController : IGameState
    {
        private const String BASE_URL = "http://game.example/content/fb/";
        private const String URL_SCORE = "http://game.example/content/fb/score.php?a={0}&t={1}&l={2}&n={3}";

        private FacebookService       fbInstance;
        private Action                fbInitCallback;

        public event Action<IGameState>     EventInTransitionFinished   = x => { };
        public event Action<IGameState>     EventOutTransitionFinished  = x => { };
        public event Action<IGameState>     EventRunFinished            = x => { };

        /// <summary>
        /// Creates the service itself and hands it back through the out parameter, so the caller
        /// shares this same instance.
        /// </summary>
        public FacebookController(out FacebookService fbService)
        {
            fbInstance = new FacebookService(BASE_URL);
            fbService = fbInstance;
        }

        /// <summary>
        /// Static, so it lives for the whole process and is shared by all instances. An app link is
        /// handled once, and later checks that return the same URL fall back to the default path.
        /// </summary>
        private static String LastReceivedAppLink = String.Empty;

        /// <summary>
        /// These read CurrentUser on every access, so they follow whichever user the service holds
        /// at that moment.
        /// </summary>
        public String Alias { get { return fbInstance.CurrentUser.FullName; } }
        public String AvatarURL { get { return fbInstance.CurrentUser.ProfilePictureUrl; } }
        public String Id { get { return fbInstance.CurrentUser.Id; } }
        public FacebookService Service { get { return fbInstance; } }

        public ILocalizationService locaService { get { return LocalizationService.Instance; } }

        #region Basic

        // inherited Initialization
        public void Init()
        {
            if (fbInstance != null)
            {
                fbInstance.Init(RaceAnywhere.Instance.SlaveObject, FbInited, FbError);
            }
            else
            {
                Debug.LogError("Instance of Facebook Service not set!");
            }
        }

        /// <summary>
        /// Stores the callback that FbInited runs once the service reports it is ready; init errors
        /// only reach FbError and never run it.
        /// </summary>
        public void Init(Action callback)
        {
            fbInitCallback = callback;
            Init();
        }

        // CALLBACK for after Initialization done
        void FbInited()
        {
            Debug.Log("FbInited came");

            Debug.Log("FacebookService Inited");
            if (fbInitCallback != null)
                fbInitCallback();
        }

        /// <summary>
        /// Runs after a login attempt either way: panels are told to refresh even when the user did
        /// not log in, and empty panel slots are skipped.
        /// </summary>
        void FbLoginSuccess(FacebookUser user)
        {
            if (fbInstance.IsLoggedIn)
                Debug.Log(String.Format("FbLogin: {0} {1} {2} ", user.FullName, user.Id, user.ProfilePictureUrl));
            else
                Debug.LogWarning("User didn't log in, so we do not crawl its information!");
            foreach (var panel in RaceAnywhere.Instance.UI.panels)
            {
                if (panel != null)
                {
                    panel.OnFacebookLoginStateChanged();
                }
            }
        }

        void FbError(String message)
        {
            Debug.LogError(String.Format("FacebookService ERROR: {0}", message));
        }

        /// <summary>
        /// The optional callback runs after the panels have been refreshed; a failed login reaches
        /// only FbError, so the callback does not run then.
        /// </summary>
        public void Login(Action callback = null)
        {
            if (fbInstance == null)
                Debug.LogError("Instance of Facebook Service not set!");
            fbInstance.Login(user => 
                {
                    FbLoginSuccess(user);
                    if (callback != null)
                        callback();
                }, 
                FbError);
        }
        #endregion
        #region Inviting
        /// <summary>
        /// Looks up the app link the game was opened with and ends each answer in exactly one
        /// callback. It calls challengeCb with the decoded payload, or defaultCb when there is no
        /// link, it was already handled, or it is not a usable score link.
        /// </summary>
        public void CheckForAppLink(Action<ChallengePostData> challengeCb, Action defaultCb)
        {
        
            fbInstance.GetAppLinkData((fullUrl, path, args) =>
                {
                    if (fullUrl == LastReceivedAppLink)
                    {
                        Feedback.Log("FacebookCtr", "Ignoring applink {0} because it has already been handled.", fullUrl);
                        defaultCb();
                        return;
                    }

                    // The URL is recorded before validation, so a link that fails the checks below
                    // is also not processed again.
                    LastReceivedAppLink = fullUrl;

                    // Only the score path carries a challenge, and its payload is in the a
                    // argument, the same key Score fills in its share URL.
                    if (path != "score")
                    {
                        Feedback.Error("FacebookCtr", "Unsupported path in AppLink: " + path);
                        defaultCb();
                        return;
                    }

                    if (!args.ContainsKey("a"))
                    {
                        Feedback.Error("FacebookCtr", "AppLink url has no 'a' property: " + fullUrl);
                        defaultCb();
                        return;
                    }

                    ChallengePostData challenge = null;

                    // A payload that cannot be decoded is logged and treated as no link.
                    try
                    {
                        challenge = ChallengePostData.Decode(args["a"]);
                    }
                    catch(Exception ex)
                    {
                        Feedback.Exception("FacebookCtr", ex, "Failed to parse AppLink payload!");
                        defaultCb();
                        return;
                    }

                    Feedback.Log("FacebookCtr", "Challenge AppLink found, invoking challenge callback");
                    challengeCb(challenge); 

                },
                error =>
                {
                    Feedback.Log("FacebookCtr", "No AppLink url found: " + error);
                    defaultCb();
                });
        }

        /// <summary>
        /// Sends a fixed, unlocalized invite text; success is only logged.
        /// </summary>
        public void Invite()
        {
            fbInstance.Invite(
                "Check out this awesome game!",
                "I love it so much! Even more than you!",
                msg => Debug.Log("Invite successful: " + msg),
                FbError);
        }
        #endregion
        #region Posting
        /// <summary>
        /// Shares a link whose query holds the encoded payload, the time in milliseconds, the
        /// language enum name and the escaped full name, filling URL_SCORE's a, t, l and n in that
        /// order.
        /// </summary>
        public void Score(Int32 milliseconds, ChallengeUploadedData challenge, CarType carType)
        {
            ChallengePostData data = new ChallengePostData(milliseconds, challenge.fbid, Id, carType);
            
            // no risky symbols in username
            String username = Uri.EscapeDataString(fbInstance.CurrentUser.FullName);
            SystemLanguage lang = locaService.Language;
            
            fbInstance.ShareLink(
                String.Format(URL_SCORE, data.Encode(), milliseconds, lang, username),
                msg => Debug.Log("Shared successfully. msg=" + msg),
                FbError);
        }

        public void Challenge(Int32 milliseconds, ChallengeUploadedData challenge, CarType carType)
        {
            // Over 50 characters the title is cut to its first 45 plus three dots, 48 in all, so a
            // 60-character title becomes 48.
            String title = locaService.GetLocalizedText("fb_challenge_title");
            if (title.Length > 50)
            {
                Feedback.Error("FacebookController", "fb_challenge_title is longer than 50 characters, truncating");
                title = title.Substring(0, 45) + "...";
            }
                
            // The localized text uses #Username and #Time as placeholders, filled with the user's
            // first name and the formatted time.
            String message = locaService.GetLocalizedText("fb_challenge_desc")
                .Replace("#Username", fbInstance.CurrentUser.FirstName)
                .Replace("#Time", FormatTime(milliseconds));

            // The same kind of payload as in Score travels as the request's data.
            String data = new ChallengePostData(milliseconds, challenge.fbid, Id, carType).Encode();

            fbInstance.SendRequest(title, message, data,
                msg => Debug.Log("Challenge sent successfully: " + msg),
                FbError);
        }

        /// <summary>
        /// Splits milliseconds into minutes, seconds padded to two digits and milliseconds padded
        /// to three: 83456 gives 1, 23 and 456, shown as 1:23.456. Minutes are neither padded nor
        /// capped, so 3725000 shows as 62:05.000.
        /// </summary>
        private String FormatTime(Int32 milliseconds)
        {
            Int32 min = milliseconds / 1000 / 60;
            Int32 sec = (milliseconds - (min * 1000 * 60)) / 1000;
            Int32 mil = milliseconds % 1000;

            return String.Format("{0}:{1:D2}.{2:D3}", min, sec, mil);
        }

        #endregion

        public void Logout()
        {
            // Outside debug builds this logs an error but still logs the user out.
            if (!Debug.isDebugBuild)
                Debug.LogError("Don't call this function!");

            fbInstance.Logout();
        }


        #region GameState
        /// <summary>
        /// There is nothing to load, so the in-transition is reported finished straight away.
        /// </summary>
        public void Begin(IGameState previousState)
        {
            EventInTransitionFinished(this);
        }

        /// <summary>
        /// This state is not meant to be updated; calling Run throws.
        /// </summary>
        public void Run(float dTime)
        {
            throw new Exception("Don't call update on this!");
        }

        public void Finish(Action callback)
        {
        }

        /// <summary>
        /// Reports the out-transition at once; the callback passed in is not invoked here, nor are
        /// those of Finish and Dispose.
        /// </summary>
        public void Cleanup(Action<Boolean> callback)
        {
            EventOutTransitionFinished(this);
        }

        public void Dispose(Action<Boolean> callback)
        {
        }
        #endregion
    }
}
