/*
 * Uploads a challenge for a finished race and then posts it to Facebook. When the track is not yet
 * on the server, a chain of five uploads runs: track image, image thumbnail, path thumbnail, track
 * data, then the challenge. Each step's success handler starts the next, while a predefined or
 * already uploaded track goes straight to the challenge. Every step reports its request through
 * SetActiveUpload, which Abort and uploadProgress rely on. Completion, cancel and error end in
 * FinishWithCallback, which resets the shared state before calling the matching callback.
 */
using System;
using System.Collections.Generic;
using Happy.Feedback_;
using Happy.Utils;
using UnityEngine;

namespace SYNEVO
{
    public class ChallengeUploadController
    {
        private const String LOG_TAG = "ChallengeUploadCtr";

        /// <summary>
        /// Full range, used when one request owns the whole bar, and the source range that a
        /// request's own 0..1 progress is mapped from.
        /// </summary>
        private readonly Interval<Single> ZeroOneInterval = new Interval<Single>(0f, 1f);
        /// <summary>
        /// The five segments below are contiguous and end at 1: the track image gets 80% of the
        /// bar, the two thumbnails 7% and 6%, track data 5% and the challenge record the last 2%.
        /// </summary>
        private readonly Interval<Single> UploadBackgroundProgressSegment = new Interval<Single>(0f, 0.8f);
        private readonly Interval<Single> UploadImageThumbnailProgressSegment = new Interval<Single>(0.8f, 0.87f);
        private readonly Interval<Single> UploadPathThumbnailProgressSegment = new Interval<Single>(0.87f, 0.93f);
        private readonly Interval<Single> UploadTrackProgressSegment = new Interval<Single>(0.93f, 0.98f);
        private readonly Interval<Single> UploadChallengeProgressSegment = new Interval<Single>(0.98f, 1f);

        private TrackController trackCtr;
        private ChallengeController challengeCtr;
        private FacebookController facebookCtr;

        private ChallengeChannel challengeChannel;
        private ChallengeData outgoingChallenge;
        private TrackData track;
        List<int> lapTimes;

        private CarType currentCarType;
        private Action successCb;
        private Action<String> cancelCb;
        private Action<String> errorCb;

        private WWW activeUpload;
        /// <summary>
        /// Segment of the overall bar owned by the request now running; each step sets it before
        /// starting its request.
        /// </summary>
        private Interval<Single> currentProgressSegment;

        /// <summary>
        /// True only while a request handed over by SetActiveUpload is recorded; success handlers
        /// and Reset clear it.
        /// </summary>
        public bool isUploading { get { return activeUpload != null; } }
        /// <summary>
        /// Maps the running request's progress into the current segment, so the value climbs across
        /// the chain instead of restarting at each step. It reads activeUpload, so it only has a
        /// value while isUploading is true.
        /// </summary>
        public Single uploadProgress { get { return activeUpload.uploadProgress.Remap(ZeroOneInterval, currentProgressSegment); } }

        public ChallengeUploadController()
        {

        }

        /// <summary>
        /// Takes the sibling controllers from the RaceAnywhere singleton, which must already hold
        /// them, and starts from a cleared state.
        /// </summary>
        public void Init()
        {
            trackCtr = RaceAnywhere.Instance.trackController;
            challengeCtr = RaceAnywhere.Instance.challengeController;
            facebookCtr = RaceAnywhere.Instance.facebookController;
            Reset();
        }

        /// <summary>
        /// Clears every per-upload field except challengeChannel, and puts the progress segment
        /// back to the full range.
        /// </summary>
        public void Reset()
        {
            outgoingChallenge = null;
            track = null;
            lapTimes = null;

            currentCarType = CarType.None;
            successCb = null;
            cancelCb = null;
            errorCb = null;

            activeUpload = null;
            currentProgressSegment = ZeroOneInterval;
        }

        /// <summary>
        /// Stops the recorded request, if there is one, and reports a cancel; cancelCb is passed as
        /// an argument before Reset clears the field.
        /// </summary>
        public void Abort()
        {
            Feedback.Log(LOG_TAG, "Aborting challenge upload due to user input.");
            if (isUploading)
            {
                Backend.AbortCurrentRequest();
            }
            FinishWithCallback(cancelCb, "upload canceled by user input");
        }

        /// <summary>
        /// Stores the arguments for handlers that run later, so only one upload is tracked at a
        /// time and a second call overwrites the first one's state.
        /// </summary>
        public void UploadChallenge(ChallengeChannel channel, TrackData track, List<int> lapTimes,
                                    CarType carType, Action successCb, Action<String> cancelCb, Action<String> errorCb)
        {
            this.challengeChannel = channel;
            this.track = track;
            this.lapTimes = lapTimes;

            this.currentCarType = carType;
            this.successCb = successCb;
            this.cancelCb = cancelCb;
            this.errorCb = errorCb;

            // When not logged in, login is requested first. On success the whole call is
            // re-entered with the same arguments, so the stored state is simply set again. An
            // upload aborted while the login is pending has been reset and is left alone.
            if (!RaceAnywhere.Instance.FB.IsLoggedIn)
            {
                RaceAnywhere.Instance.FB.Login(_ =>
                {
                    if (this.track != track)
                        return;
                    UploadChallenge(channel, track, lapTimes, carType, successCb, cancelCb, errorCb);
                },
                error =>
                {
                    if (this.track != track)
                        return;
                    FinishWithCallback(cancelCb, error);
                    return;
                });

                return;
            }

            // The challenge record is built before any upload, so the final step only has to add
            // the track's URLs; its car colour is always None here.
            outgoingChallenge = Factory.CreateChallenge(track, lapTimes, currentCarType, CarColor.None);

            // A predefined or already uploaded track needs no track upload, so its URLs are copied
            // at once and the challenge request gets the whole progress bar.
            if (trackCtr.IsPredefined(track.id) || track.isUploaded)
            {
                CopyDownloadUrlsToChallenge(track, outgoingChallenge);
                currentProgressSegment = ZeroOneInterval;
                challengeCtr.UploadChallenge(outgoingChallenge, SetActiveUpload, OnChallengeUploaded, OnUploadError);
            }
            else
            {
                // Otherwise the chain starts with the track image in the first 80% of the bar.
                currentProgressSegment = UploadBackgroundProgressSegment;
                trackCtr.UploadTrackImage(track, SetActiveUpload, OnTrackImageUploaded, OnUploadError);
            }
        }

        private void OnTrackImageUploaded()
        {
            // Each success handler drops the finished request before starting the next, so
            // isUploading stays false until the next request is reported.
            activeUpload = null;
            currentProgressSegment = UploadImageThumbnailProgressSegment;
            trackCtr.UploadImageThumbnail(track, SetActiveUpload, OnImageThumbnailUploaded, OnUploadError);
        }

        private void OnImageThumbnailUploaded()
        {
            activeUpload = null;
            currentProgressSegment = UploadPathThumbnailProgressSegment;
            trackCtr.UploadPathThumbnail(track, SetActiveUpload, OnPathThumbnailUploaded, OnUploadError);

        }

        private void OnPathThumbnailUploaded()
        {
            activeUpload = null;
            currentProgressSegment = UploadTrackProgressSegment;
            trackCtr.UploadTrackData(track, SetActiveUpload, OnTrackDataUploaded, OnUploadError);
        }

        private void OnTrackDataUploaded()
        {
            activeUpload = null;
            // URLs are copied only after the last track upload, so the challenge takes whatever
            // URLs the track holds once all its files are up.
            CopyDownloadUrlsToChallenge(track, outgoingChallenge);
            currentProgressSegment = UploadChallengeProgressSegment;
            challengeCtr.UploadChallenge(outgoingChallenge, SetActiveUpload, OnChallengeUploaded, OnUploadError);
        }

        /// <summary>
        /// Overwrites the challenge's four URL fields with the track's; null URLs are copied as
        /// they are.
        /// </summary>
        private void CopyDownloadUrlsToChallenge(TrackData track, ChallengeData challenge)
        {
            challenge.trackUrl = track.url;
            challenge.imageUrl = track.imageUrl;
            challenge.thumbImageUrl = track.thumbImageUrl;
            challenge.thumbPathUrl = track.thumbPathUrl;
        }

        /// <summary>
        /// Posts the best time through the channel chosen at the start, an app request or a shared
        /// link, both built from the server's answer.
        /// </summary>
        private void OnChallengeUploaded(ChallengeUploadedData data)
        {
            switch (challengeChannel)
            {
                case ChallengeChannel.FacebookRequest:
                    facebookCtr.Challenge(outgoingChallenge.GetBestTime(), data, currentCarType);
                    break;
                case ChallengeChannel.FacebookWallPost:
                    facebookCtr.Score(outgoingChallenge.GetBestTime(), data, currentCarType);
                    break;
                // An unknown channel calls errorCb and Reset here, and success is not reported.
                default:
                    FinishWithCallback(errorCb, "Unknown Challenge Channel: " + challengeChannel.ToString());
                    return;
            }

            FinishWithCallback(successCb);
        }

        private void OnUploadError(String message)
        {
            // An aborted request answers null after Abort has reported the cancel and reset.
            if (errorCb == null)
                return;
            FinishWithCallback(errorCb, message);
        }

        /// <summary>
        /// Reset runs before the callback, so a callback that starts a new upload keeps its fresh
        /// state. The delegate was already passed in, so clearing the fields does not lose it.
        /// </summary>
        private void FinishWithCallback(Action callback)
        {
            Reset();
            callback();
        }

        private void FinishWithCallback(Action<String> callback, String arg)
        {
            Reset();
            callback(arg);
        }

        /// <summary>
        /// Receives each request as it starts, so progress and abort always refer to the newest
        /// one.
        /// </summary>
        private void SetActiveUpload(WWW www)
        {
            activeUpload = www;
        }
    }
}
