/*
 * Holds one score post for a challenge (time in milliseconds, challenge id, challenger id and car
 * type) and turns it into a string and back through UrlEncodedData. Encode stores the four values
 * under single-letter keys, with the car type as its int value. Decode reads the same keys and
 * builds a new instance, and it rejects a missing challenge id or challenger id.
 */
using Happy.Facebook;
using Happy.Feedback_;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SYNEVO
{
    public class ChallengePostData
    {
        public int Milliseconds;

        public string ChallengeFbId;
        public string ChallengerFacebookId;
        public CarType CarType;

        public ChallengePostData(int milliseconds, string challengeFbId, string challengerFacebookId, CarType carType)
        {
            this.Milliseconds = milliseconds;
            this.ChallengeFbId = challengeFbId;
            this.ChallengerFacebookId = challengerFacebookId;
            this.CarType = carType;
        }

        public string Encode()
        {
            Dictionary<string, object> toEncode = new Dictionary<string, object>();
            // The keys s, t, n and c must match the ones Decode reads.
            toEncode["s"] = Milliseconds;
            toEncode["t"] = ChallengeFbId;
            toEncode["n"] = ChallengerFacebookId;
            toEncode["c"] = (int)CarType;
            return UrlEncodedData.Encode(toEncode);
        }

        public static ChallengePostData Decode(string encoded)
        {
            IDictionary decoded = UrlEncodedData.Decode(encoded) as IDictionary;

            // Numbers are unboxed as long before they are narrowed to int, so the decoded map has
            // to hold them as long values.
            int milliseconds = (int)((long)decoded["s"]);
            string trackId = (string)(decoded["t"]);
            string challengerId = (string)decoded["n"];
            CarType carType = (CarType)((int)((long)decoded["c"]));
            // These checks run after all four reads. Feedback logs the error before the exception
            // is thrown.
            if (trackId == null)
            {
                Feedback.Error("ChallengePostData", "TrackId is NULL!");
                throw new ArgumentNullException("TrackId is NULL!");
            }
            if (challengerId == null)
            {
                Feedback.Error("ChallengePostData", "ChallengerId is NULL!");
                throw new ArgumentNullException("ChallengerId is NULL!");
            }
            return new ChallengePostData(milliseconds, trackId, challengerId, carType);
        }

        public override string ToString()
        {
            return string.Format("ScorePost (Ms: {0}, Challenge: {1}, Player: {2}, Car: {3})", this.Milliseconds, this.ChallengeFbId, this.ChallengerFacebookId, this.CarType);
        }
    }
}
