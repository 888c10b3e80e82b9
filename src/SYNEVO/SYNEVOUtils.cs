using UnityEngine;

namespace SYNEVO
{
    public static class SYNEVOUtils
    {
        /// <summary>
        /// Formats a timespan into "m:ss.fff" (with optional explicit plus sign in front)
        /// </summary>
        /// <param name="timeSpan">TimeSpan to be formatted</param>
        /// <param name="explicitPlus">Explicit plus sign yes/no</param>
        /// <returns>Formatted string</returns>
        public static string FormatTime(System.TimeSpan timeSpan, bool explicitPlus = false)
        {
            string sign = string.Empty;
            // Zero counts as positive. Negative spans get a leading minus and the parts are made
            // positive.
            if (timeSpan.TotalMilliseconds >= 0)
            {
                if (explicitPlus)
                {
                    sign = "+";
                }
            }
            else
            {
                sign = "-";
            }

            // Hours are dropped, so 1:02:03.004 formats as "2:03.004"; minutes are not padded.
            return string.Format("{0}{1}:{2:00}.{3:000}",
								 sign,
								 Mathf.Abs(timeSpan.Minutes),
                                 Mathf.Abs(timeSpan.Seconds),
                                 Mathf.Abs(timeSpan.Milliseconds));
        }

        public static string FormatTimeMs(int milliseconds, bool explicitPlus = false)
        {
            return FormatTime(System.TimeSpan.FromMilliseconds(milliseconds), explicitPlus);
        }

        /// <summary>
        /// Gets the direction (tangent) the follower was moving after the last update
        /// </summary>
		/// <param name="megaFollower">Hard reference to used PeerState truck mega-follower</param>
        /// <param name="distance">Current distance of the truck on the track (0..1)</param>
        /// <param name="preDistance">Amount of distance from current truck position to calc direction heading</param>
        /// <returns>The direction the truck (mega-follower) as last been moving</returns>
        public static Vector3 GetFollowerDirection(MegaShapeFollow megaFollower, float distance, float preDistance)
        {
            // Samples the follower twice, preDistance apart, and leaves it at distance plus
            // preDistance. Returns zero if both positions match.
            Vector3 moveDir = Vector3.forward;

            // Remember last position
            megaFollower.distance = distance;
			megaFollower.DoUpdateNow();

            Vector3 lastPos = megaFollower.transform.position;

            // Update position (slightly ahead of last positions)
            megaFollower.distance += preDistance;
			megaFollower.DoUpdateNow();

            // Calc direction vector
			moveDir = (megaFollower.transform.position - lastPos).normalized;

            return moveDir;
        }
    }
}
