/*
 * Samples the first spline of megaShape at even spacing around a closed track. For each sample it
 * records the step to the next sample and how sharply, and which way, the path turns there, then
 * groups the samples into curve segments and straight segments. ReadShape runs the steps in order:
 * GetDotLane fills the samples, overallLength is stored, then curves and straights are built. The
 * distance queries map a lap distance to a segment and to a position inside it, shaped by the
 * per-curve-type tweaks. Before ReadShape runs, the arrays are empty, so the queries return null
 * or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYNEVO
{
    public class CourseManager : MonoBehaviour
    {

        /// <summary>
        /// SamplingRate fixes the number of samples and derives their spacing; Distance fixes the
        /// spacing and derives the count. ReadShape uses the private samplingMode, which starts as
        /// Distance.
        /// </summary>
        public enum SamplingMode
        {
            SamplingRate,
            Distance
        }

        /// <summary>
        /// One sample of the track. point is its position, difference is the vector to the next
        /// sample, and distance is how far along the lap it lies. dotProduct is the dot of this
        /// step's direction with the next step's: 1 for no turn, lower for sharper turns.
        /// </summary>
        public class CourseInformation
        {
            public Vector3 point;
            public Vector3 difference;
            public Vector3 direction
            {
                get
                {
                    return difference.normalized;
                }
            }
            public float dotProduct;
            /// <summary>
            /// Y of the cross of this sample's direction with the next sample's direction: its sign
            /// is the side the track turns to, so its sign change between samples is a change of
            /// turning direction.
            /// </summary>
            public float directionalDotProduct;
            public float distance;
            public CourseInformation(Vector3 point, Vector3 direction, float dotProduct, float distance)
            {
                this.point = point;
                this.difference = direction;
                this.dotProduct = dotProduct;
                this.distance = distance;
            }
        }
        /// <summary>
        /// A run of samples from fromIndex to toIndex; toIndex -1 marks a segment that is still
        /// open. distanceBeginning is negative for a segment that crosses the start line, e.g. -5
        /// with length 45 on a 1000 track covers 995..1000 and 0..40.
        /// </summary>
        public class SegmentInformation
        {
            public int fromIndex;
            public int toIndex;
            public float distanceEnding
            {
                get
                {
                    return distanceBeginning + length;
                }
            }
            /// <summary>
            /// The analysis in this class passes (-1, -1) for every segment.
            /// </summary>
            public FloatMinMax alphaRange;
            public float distanceBeginning;
            public float length;
            /// <summary>
            /// Dot product of the directions at fromIndex and toIndex. It decides a curve's type
            /// when the curve is closed.
            /// </summary>
            public float overallDotProduct;
            public SegmentInformation(int fromIndex, int toIndex, FloatMinMax alphaRange, float length, float overallDotProduct)
            {
                this.fromIndex = fromIndex;
                this.toIndex = toIndex;
                this.alphaRange = alphaRange;
                this.length = length;
                this.overallDotProduct = overallDotProduct;
            }
        }
        /// <summary>
        /// A curve segment. maxDot holds the lowest dotProduct seen in it, which is its sharpest
        /// step, and maxDotIndex is that sample. normalizedApexPoint is that sample's position
        /// across the curve.
        /// </summary>
        public class CurveInformation : SegmentInformation
        {
            public CurveType type;
            public float maxDot;
            public float normalizedApexPoint = -1f; // Between 0 and 1
            public int maxDotIndex = -1;
            public CurveInformation(int fromIndex, int toIndex, FloatMinMax alphaRange, float length, float overallDotProduct) : base(fromIndex, toIndex, alphaRange, length, overallDotProduct) { }
        }
        public class StraightInformation : SegmentInformation
        {
            public bool hasBoostArea;
            public StraightInformation(int fromIndex, int toIndex, FloatMinMax alphaRange, float length, float overallDotProduct) : base(fromIndex, toIndex, alphaRange, length, overallDotProduct) { }
        }

        /// <summary>
        /// Inspector-editable tuning for drift points, deceleration areas and boost areas, read by
        /// the distance queries.
        /// </summary>
        [Serializable]
        public class CourseTweaks
        {
            [Serializable]
            public class CurveTypeTweak
            {
                public CurveType type;
                [Tooltip("-1 = beginning, 0 = apex, 1 = end")]
                public float normalizedDriftPointPosition;

                [Tooltip("Size of the drift point in units. Origin is the center.")]
                public float absoluteDriftPointRange = 10f;
                [Tooltip("0 = beginning, 1 = driftpoint position")]
                public FloatMinMax normalizedDecelerationRange = new FloatMinMax(0f, 1f);

                public CurveTypeTweak(CurveType type)
                {
                    this.type = type;
                }
            }
            /// <summary>
            /// Lookups index this array by (int)type, so each entry must sit at the index of its
            /// own CurveType value. The default order is None, Slight, Medium, Hairpin.
            /// </summary>
            public CurveTypeTweak[] curves = new CurveTypeTweak[] { new CurveTypeTweak(CurveType.None), new CurveTypeTweak(CurveType.Slight), new CurveTypeTweak(CurveType.Medium), new CurveTypeTweak(CurveType.Hairpin) };

            [Tooltip("Minimum length of overall straight part length to contain a boost area.")]
            public float boostAreaMinLength = 10f;
            [Tooltip("Maximum length of a inner boost area.")]
            public float boostAreaMaxLength = 25f;
            /// <summary>
            /// Start and end of the boost window, as fractions of the part length, which is the
            /// straight's length capped at boostAreaMaxLength. With a 40-unit straight and the
            /// defaults, the window runs from 2.5 to 15 units in.
            /// </summary>
            public float boostAreaBeginning = 0.1f;
            public float boostAreaEnding = 0.6f;
        }
        /// <summary>
        /// Setting this makes the next Update run ReadShape, which clears it again.
        /// </summary>
        public bool analyzeNow;
        /// <summary>
        /// Analysis results, replaced as a whole on each ReadShape. The properties below return
        /// these arrays themselves.
        /// </summary>
        private CourseInformation[] courseInformationArray = new CourseInformation[0];
        private CurveInformation[] curveInformationArray = new CurveInformation[0];
        private StraightInformation[] straightInformationArray = new StraightInformation[0];
        public CourseInformation[] CourseArray
        {
            get
            {
                return courseInformationArray;
            }
        }
        public CurveInformation[] CurveArray
        {
            get
            {
                return curveInformationArray;
            }
        }
        public StraightInformation[] StraightArray
        {
            get
            {
                return straightInformationArray;
            }
        }

        // Analysis Settings
        private SamplingMode samplingMode = SamplingMode.Distance;
        /// <summary>
        /// In Distance mode this spacing sets the sample count. In SamplingRate mode ReadShape
        /// overwrites it with the derived spacing.
        /// </summary>
        public float samplingDistance = 5f;
        private int samplingRate = 128;
        /// <summary>
        /// Maps a clamped dot product to the value compared with curvesMaxDotProduct. With the
        /// default linear curve, a sample counts as curve when its dot product is at most 0.5: 0.4
        /// (about 66 degrees) is curve, while 0.95 is straight.
        /// </summary>
        public AnimationCurve straight2CurveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        /// <summary>
        /// Dot products are rescaled into this range and clamped, so with (0, 1) any negative dot
        /// product counts as 0.
        /// </summary>
        private FloatMinMax straightDotRange = new FloatMinMax(0f, 1f);
        public float curvesMaxDotProduct = 0.5f;

        /// <summary>
        /// Most recent results of GetCurveInformation(distance) and GetStraightPartInformation.
        /// </summary>
        private CurveInformation crtCurve;
        private StraightInformation crtStraight;
        public MegaShape megaShape;
        public MegaShapeFollow megaFollower;
        private MegaShapeFollow debugFollower;
        /// <summary>
        /// Lap length, -1 until ReadShape sets it. The queries take their distance modulo this
        /// value, and GetStraightInformation reads it for straights that cross the start.
        /// </summary>
        private float overallLength = -1f;

        // * Tweaks
        public CourseTweaks tweaks = new CourseTweaks();

        // Color settings
        public Color colorStraight = Color.green;
        public Color colorCurve = Color.yellow;
        public Color colorCrtSegment = Color.magenta;

        private void Update()
        {
            if (analyzeNow)
            {
                ReadShape();
            }
        }
        /// <summary>
        /// Index halfway from a to b on a ring of length entries, rounded up, wrapping when b lies
        /// before a. For example, a 2 and b 7 give 5; a 8, b 2 and length 10 give (8 + 2) % 10 = 0.
        /// </summary>
        public static int GetIndexBetween(int a, int b, int length)
        {
            if (b < a)
            {
                return (a + Mathf.CeilToInt(((float)length - (float)a + (float)b) / 2f)) % length;
            }
            else
            {
                return a + Mathf.CeilToInt(((float)b - (float)a) / 2f);
            }
        }
        public void ReadShapeNow()
        {
            ReadShape();
        }

        /// <summary>
        /// megaShape must be assigned. A missing follower is looked up in the scene, and GetDotLane
        /// needs one. Each run also instantiates a copy of the follower into debugFollower.
        /// </summary>
        private void ReadShape()
        {
            // find follower
            if (megaFollower == null)
            {
                megaFollower = (MegaShapeFollow)FindObjectOfType(typeof(MegaShapeFollow));
            }
            if (megaFollower != null)
            {
                debugFollower = Instantiate(megaFollower) as MegaShapeFollow;
            }

            // calculate sampling rate
            switch (samplingMode)
            {
                case SamplingMode.SamplingRate:
                    // Spacing comes from the fixed count: a 1000-unit spline with 128 samples
                    // gives 7.8125.
                    samplingDistance = megaShape.splines[0].length / (float)samplingRate;
                    GetDotLane(megaShape, megaFollower, samplingRate, ref courseInformationArray);
                    break;
                case SamplingMode.Distance:
                    // Count comes from the fixed spacing and is truncated: 1003 units at spacing 5
                    // gives 200 samples. GetDotLane then spreads those samples evenly over the
                    // spline's recomputed length, so samplingDistance only decides the count.
                    samplingRate = (int)(megaShape.splines[0].length / samplingDistance);
                    GetDotLane(megaShape, megaFollower, samplingRate, ref courseInformationArray);
                    break;
                default:
                    throw new Exception("Mode not supported");
            }
            // Stored before the segment passes because GetStraightInformation reads this field for
            // straights that cross the start line. The curve pass receives it as a parameter
            // instead.
            overallLength = megaShape.splines[0].length;
            GetCurveInformation(courseInformationArray, overallLength, straightDotRange, straight2CurveCurve, samplingDistance, ref curveInformationArray);
            GetStraightInformation(courseInformationArray, straightDotRange, straight2CurveCurve, samplingDistance, ref straightInformationArray);
            analyzeNow = false;
        }
        /// <summary>
        /// Takes the distance modulo the lap length and checks every curve, with both ends
        /// inclusive. When two curves share a boundary sample, the later one in the array wins. A
        /// curve crossing the start matches in its tail or its head: with beginning -5, end 40 and
        /// a 1000 lap, 997 matches because 997 - 1000 = -3 is at least -5, and 30 matches because
        /// it is at most 40.
        /// </summary>
        public CurveInformation GetCurveInformation(float distance)
        {
            distance = distance % overallLength;
            CurveInformation ret = null;
            foreach (CurveInformation currentCurveInfo in curveInformationArray)
            {
                if (currentCurveInfo.distanceBeginning < 0f)
                {
                    if (currentCurveInfo.distanceBeginning <= distance - overallLength || (0f <= distance && distance <= currentCurveInfo.distanceEnding))
                    {
                        ret = currentCurveInfo;
                    }
                }
                else if (currentCurveInfo.distanceBeginning <= distance && distance <= currentCurveInfo.distanceEnding)
                {
                    ret = currentCurveInfo;
                }
            }
            crtCurve = ret;
            return ret;
        }

        /// <summary>
        /// The range is half-open, so a straight's end point belongs to the next straight. As for
        /// curves, a straight joined across the start line has a negative beginning.
        /// </summary>
        public StraightInformation GetStraightPartInformation(float distance)
        {
            distance = distance % overallLength;
            StraightInformation ret = null;
            // Every straight is checked, and the last match wins.
            foreach (StraightInformation currentInfo in straightInformationArray)
            {
                if (currentInfo.distanceBeginning < 0f)
                {
                    if (currentInfo.distanceBeginning <= distance - overallLength || (0f <= distance && distance < currentInfo.distanceEnding))
                    {
                        ret = currentInfo;
                    }
                }
                else if (currentInfo.distanceBeginning <= distance && distance < currentInfo.distanceEnding)
                {
                    ret = currentInfo;
                }
            }
            crtStraight = ret;
            return ret;
        }

        /// <summary>
        /// True inside the drift window of a typed curve. For example, a curve starting at 100 with
        /// length 50, adjusted apex 0.4 and drift range 10 has a window of 0.4 ± 10 / 50 * 0.5,
        /// which is 0.3 to 0.5; distance 118 lies at 0.36, so the result is true. A curve of type
        /// None never has a drift point.
        /// </summary>
        public bool IsInCurveDriftPoint(float distance)
        {
            distance = distance % overallLength;
            var curveInfo = GetCurveInformation(distance);
            if (curveInfo == null)
            {
                return false;
            }
            if (curveInfo.type == CurveType.None)
            {
                return false;
            }
            float normalizedDistance = GetNormalizedDistanceInside(distance, curveInfo);

            var driftPoint = GetApexBoundaries(curveInfo);
            return (driftPoint.min <= normalizedDistance && normalizedDistance <= driftPoint.max);
        }
        /// <summary>
        /// Drift window around the adjusted apex. The absolute range is converted to a fraction of
        /// the curve length, with half on each side.
        /// </summary>
        private FloatMinMax GetApexBoundaries(CurveInformation curveInfo)
        {
            FloatMinMax boundaries = new FloatMinMax(-1f, -1f);
            var tweakInfo = tweaks.curves[((int)(curveInfo.type))];
            var normalizedApexPoint = GetNormalizedApexPosition(curveInfo);
            boundaries.min = normalizedApexPoint - tweakInfo.absoluteDriftPointRange / curveInfo.length * .5f;
            boundaries.max = normalizedApexPoint + tweakInfo.absoluteDriftPointRange / curveInfo.length * .5f;
            return boundaries;
        }
        /// <summary>
        /// Fraction of the curve covered at distance. For a curve crossing the start, distance
        /// minus a negative beginning can exceed the lap: with beginning -5, lap 1000 and length
        /// 45, distance 997 gives 1002 % 1000 = 2, so 2 / 45, and distance 30 gives 35 / 45.
        /// </summary>
        private float GetNormalizedDistanceInside(float distance, CurveInformation curveInfo)
        {
            float normalizedDistance = (distance - curveInfo.distanceBeginning);
            if (curveInfo.distanceBeginning < 0f)
            {
                // curve is on overlapping edge into start. Use Modulo
                normalizedDistance = normalizedDistance % overallLength;
            }
            return normalizedDistance / curveInfo.length;
        }

        /// <summary>
        /// Shifts the detected apex by the type's drift point position. A negative value scales the
        /// apex toward 0; a positive value moves it toward 1 by that share of the remaining
        /// distance. From apex 0.4, -0.5 gives 0.2, 0.5 gives 0.4 + 0.6 * 0.5 = 0.7, -1 gives 0 and
        /// 1 gives 1.
        /// </summary>
        public float GetNormalizedApexPosition(CurveInformation curveInfo)
        {
            float normalizedApexPoint = curveInfo.normalizedApexPoint;
            var tweakInfo = tweaks.curves[((int)(curveInfo.type))];
            if (tweakInfo.normalizedDriftPointPosition < 0f)
            {
                normalizedApexPoint *= 1f + tweakInfo.normalizedDriftPointPosition;
            }
            else if (0f < tweakInfo.normalizedDriftPointPosition)
            {
                normalizedApexPoint += (1f - normalizedApexPoint) * tweakInfo.normalizedDriftPointPosition;
            }
            return normalizedApexPoint;
        }

        /// <summary>
        /// True between the deceleration range's min and the drift window's start scaled by the
        /// range's max, both as fractions of the curve. normalized runs from 0 at the first bound
        /// to 1 at the second and is written even when the result is false. With range (0, 1) and a
        /// window starting at 0.3, a point at 0.15 gives 0.5. Without a typed curve, normalized is
        /// -1.
        /// </summary>
        public bool InCurveDecelerationArea(float distance, out float normalized)
        {
            distance = distance % overallLength;
            var curveInfo = GetCurveInformation(distance);
            if (curveInfo == null)
            {
                normalized = -1f;
                return false;
            }

            if (curveInfo.type == CurveType.None)
            {
                normalized = -1f;
                return false;
            }

            var curveTweak = tweaks.curves[((int)(curveInfo.type))];
            var normalizedDistanceInside = GetNormalizedDistanceInside(distance, curveInfo);
            var driftPoint = GetApexBoundaries(curveInfo);
            normalized = (normalizedDistanceInside - curveTweak.normalizedDecelerationRange.min) / (driftPoint.min * curveTweak.normalizedDecelerationRange.max - curveTweak.normalizedDecelerationRange.min);
            return (curveTweak.normalizedDecelerationRange.min <= normalizedDistanceInside && normalizedDistanceInside <= driftPoint.min * curveTweak.normalizedDecelerationRange.max);
        }

        /// <summary>
        /// True from the end of the drift window up to, but not including, the curve's end.
        /// normalized falls from 1 at the window end to 0 at the curve end and is clamped to 0..1;
        /// for example, window end 0.5 and position 0.75 give 0.25 / 0.5 = 0.5. Without a typed
        /// curve, normalized is -1.
        /// </summary>
        public bool InCurvePenaltyArea(float distance, out float normalized)
        {
            distance = distance % overallLength;
            var curveInfo = GetCurveInformation(distance);
            if (curveInfo == null)
            {
                normalized = -1f;
                return false;
            }
            if (curveInfo.type == CurveType.None)
            {
                normalized = -1f;
                return false;
            }
            float normalizedDistance = (distance - curveInfo.distanceBeginning);
            if (curveInfo.distanceBeginning < 0f)
            {
                normalizedDistance = normalizedDistance % overallLength;
            }
            float normalizedDistanceInside = normalizedDistance / curveInfo.length;
            float normalizedApexPoint = GetNormalizedApexPosition(curveInfo);
            float normalizedDriftPointEnd = normalizedApexPoint + tweaks.curves[((int)(curveInfo.type))].absoluteDriftPointRange / curveInfo.length * 0.5f;
            normalized = Mathf.Clamp01((1f - normalizedDistanceInside) / (1 - normalizedDriftPointEnd));
            return normalizedDriftPointEnd <= normalizedDistanceInside && normalizedDistanceInside < 1;
        }

        /// <summary>
        /// Finds the boost window on a straight of at least boostAreaMinLength, measured over the
        /// straight's length capped at boostAreaMaxLength. With the defaults, a 40-unit straight
        /// uses 25, so the window starts 2.5 units in and spans 25 * 0.5 = 12.5; a point 8.75 units
        /// in gives (8.75 - 2.5) / 12.5 = 0.5. normalized is -1 without a usable straight and can
        /// lie outside 0..1 when the result is false.
        /// </summary>
        public bool InStraightBoostArea(float distance, out float normalized)
        {
            distance = distance % overallLength;
            StraightInformation straightInfo = GetStraightPartInformation(distance);
            if (straightInfo == null)
            {
                normalized = -1f;
                return false;
            }
            if (straightInfo.length < tweaks.boostAreaMinLength)
            {
                normalized = -1f;
                return false;
            }
            float normalizedDistance = (distance - straightInfo.distanceBeginning);
            if (straightInfo.distanceBeginning < 0f)
            {
                normalizedDistance = normalizedDistance % overallLength;
            }
            float partLength = tweaks.boostAreaMaxLength < straightInfo.length ? tweaks.boostAreaMaxLength : straightInfo.length;
            normalizedDistance -= tweaks.boostAreaBeginning * partLength;
            normalized = normalizedDistance / (partLength * (tweaks.boostAreaEnding - tweaks.boostAreaBeginning));
            return (0f <= normalized && normalized <= 1f);
        }



        /// <summary>
        /// Fills samplingRate samples evenly spaced over the first spline. Each sample gets its
        /// position, the vector to the next sample point, its distance along the lap and both turn
        /// measures. The follower is switched to distance mode with looping and reset to 0, and
        /// these settings stay on it after the call. The array passed by ref is replaced.
        /// </summary>
        public void GetDotLane(MegaShape shape, MegaShapeFollow follower, int samplingRate, ref CourseInformation[] courseInformationArray)
        {
            courseInformationArray = new CourseInformation[samplingRate];
            MegaSpline currentSpline = shape.splines[0];
            // Spacing from the spline's recomputed length: 1000 units over 200 samples gives 5, so
            // sample i lies at 5 * i.
            float length = currentSpline.CalcLength(256) / (float)samplingRate;
            Vector3 crtPosition = Vector3.zero;
            Vector3 nextPosition = crtPosition;
            Vector3 crtDiffToNext = Vector3.forward;
            Vector3 lastDiffToNext = Vector3.forward;
            follower.mode = MegaFollowMode.Distance;
            follower.loopmode = MegaRepeatMode.Loop;
            follower.distance = 0f;

            for (int i = 0; i < samplingRate; i++)
            {
                crtPosition = follower.GetPosDist(length * i);
                nextPosition = follower.GetPosDist(length * (i + 1));
                // The last sample's step reaches to the full length, one spacing past its own
                // position.
                lastDiffToNext = nextPosition - crtPosition;
                courseInformationArray[i] = new CourseInformation(crtPosition, lastDiffToNext, 0f, length * i);
                // Both dot products need the following sample's direction, so they are filled in
                // for the previous sample. The track is closed: the last sample's direction
                // compares with the first's.
                if (0 < i)
                {
                    // dotProduct is the cosine of the turn between consecutive steps: 1 for
                    // straight on, 0.5 for 60 degrees, 0 for a right angle.
                    courseInformationArray[i - 1].dotProduct = Vector3.Dot(courseInformationArray[i - 1].difference.normalized, courseInformationArray[i].difference.normalized);

                    courseInformationArray[i - 1].directionalDotProduct = Vector3.Cross(courseInformationArray[i - 1].difference.normalized, courseInformationArray[i].difference.normalized).y;
                }
                if (i + 1 == samplingRate)
                {
                    courseInformationArray[i].dotProduct = Vector3.Dot(courseInformationArray[i].difference.normalized, courseInformationArray[0].difference.normalized);
                    courseInformationArray[i].directionalDotProduct = Vector3.Cross(courseInformationArray[i].difference.normalized, courseInformationArray[0].difference.normalized).y;
                }
            }
            Debug.Log(string.Format("Shape sampled successfully (rate: {0})!", samplingRate));
        }

        /// <summary>
        /// Groups consecutive curve samples into curves. A curve stays open (toIndex -1) until
        /// either a straight sample closes it at that sample, or the turning direction flips, which
        /// closes it and opens the next curve at the same sample. Closing a curve sets
        /// overallDotProduct and length and picks its type. At the last sample, an open curve is
        /// either closed at the start line or joined onto curve 0. Finally, each curve's apex is
        /// placed between 0 and 1.
        /// </summary>
        public void GetCurveInformation(CourseInformation[] courseInformationArray, float totalLength, FloatMinMax dotRange, AnimationCurve dotRangeCurve, float distancePerSample, ref CurveInformation[] curveInformationArray)
        {
            List<CurveInformation> auxList = new List<CurveInformation>(0);
            float lastDirectionalDotProduct = 0f;
            for (int i = 0; i < courseInformationArray.Length; i++)
            {
                // Rescales the dot product into dotRange and clamps it to 0..1 before the curve
                // mapping.
                float normalizedDotProduct = Mathf.Clamp01((courseInformationArray[i].dotProduct - dotRange.min) / dotRange.GetDifference());
                bool isCurve = dotRangeCurve.Evaluate(normalizedDotProduct) <= curvesMaxDotProduct;
                float directionalDotProduct = courseInformationArray[i].directionalDotProduct;
                // A flip needs strictly opposite signs on two consecutive curve samples; a zero on
                // either side is no flip. The reset after straight samples keeps the first sample
                // of a new curve from counting as one.
                bool isTurning = lastDirectionalDotProduct < 0 && 0 < directionalDotProduct || directionalDotProduct < 0 && 0 < lastDirectionalDotProduct;
                lastDirectionalDotProduct = directionalDotProduct;
                if (isCurve)
                {
                    // No curve is open, so this sample starts one. The exception is the last
                    // sample when curve 0 starts at sample 0: curve 0 is then extended back to
                    // begin here, so a last sample at 995 of 1000 gives distanceBeginning -5 and
                    // adds 5 to its length.
                    if (auxList.Count == 0 || auxList[auxList.Count - 1].toIndex != -1)
                    {
                        if (0 < auxList.Count && i + 1 == courseInformationArray.Length && auxList[0].fromIndex == 0)
                        {
                            // The last Info is already missing its toIndex
                            if (auxList[0].fromIndex == 0)
                            {
                                auxList[0].fromIndex = i;
                                auxList[0].distanceBeginning = courseInformationArray[i].distance - totalLength;
                                auxList[0].length = auxList[0].length - auxList[0].distanceBeginning;
                            }
                        }
                        else
                        {
                            auxList.Add(new CurveInformation(i, -1, new FloatMinMax(-1f, -1f), -1f, -1f));
                            auxList[auxList.Count - 1].maxDot = courseInformationArray[i].dotProduct;
                            auxList[auxList.Count - 1].maxDotIndex = i;
                            auxList[auxList.Count - 1].distanceBeginning = courseInformationArray[i].distance;
                        }
                    }
                    else if (courseInformationArray[i].dotProduct < auxList[auxList.Count - 1].maxDot)
                    {
                        auxList[auxList.Count - 1].maxDot = courseInformationArray[i].dotProduct;
                        auxList[auxList.Count - 1].maxDotIndex = i;
                    }
                    // After a flip both curves include sample i: the old one ends there and the
                    // new one starts there.
                    if (isTurning)
                    {
                        Debug.LogError("Curve FLip");
                        // Close off
                        if (auxList[auxList.Count - 1].toIndex == -1)
                        {
                            var info = auxList[auxList.Count - 1];
                            info.toIndex = i;
                            info.overallDotProduct = Vector3.Dot(courseInformationArray[info.fromIndex].direction, courseInformationArray[info.toIndex].direction);
                            info.length = courseInformationArray[info.toIndex].distance - courseInformationArray[info.fromIndex].distance;
                            // Type from the turn between the curve's ends. Above 0.9 the type is
                            // left as it was. Above 0.5 it is Slight (for example 0.7, about 45
                            // degrees), above -0.333 it is Medium (for example 0, 90 degrees), and
                            // otherwise it is Hairpin (for example -0.5, 120 degrees).
                            if (0.9f < info.overallDotProduct)
                            {
                                // One curve
                            }
                            else if (0.5f < info.overallDotProduct)
                            {
                                // Slight curve
                                info.type = CurveType.Slight;
                            }
                            else if (-0.333f < info.overallDotProduct)
                            {
                                // Meduim curve
                                info.type = CurveType.Medium;
                            }
                            else
                            {
                                // Hairpin
                                info.type = CurveType.Hairpin;
                            }
                        }
                        // Open new
                        auxList.Add(new CurveInformation(i, -1, new FloatMinMax(-1f, -1f), -1f, -1f));
                        auxList[auxList.Count - 1].maxDot = courseInformationArray[i].dotProduct;
                        auxList[auxList.Count - 1].maxDotIndex = i;
                        auxList[auxList.Count - 1].distanceBeginning = courseInformationArray[i].distance;
                    }

                }
                else
                {
                    lastDirectionalDotProduct = 0f;
                    if (auxList.Count != 0 && auxList[auxList.Count - 1].toIndex == -1)
                    {
                        CurveInformation info = auxList[auxList.Count - 1];
                        info.toIndex = i;
                        info.overallDotProduct = Vector3.Dot(courseInformationArray[info.fromIndex].direction, courseInformationArray[info.toIndex].direction);
                        // Length runs from the first curve sample to the straight sample that
                        // closes the curve.
                        info.length = courseInformationArray[info.toIndex].distance - courseInformationArray[info.fromIndex].distance;
                        if (0.9f < info.overallDotProduct)
                        {
                            // One curve
                        }
                        else if (0.5f < info.overallDotProduct)
                        {
                            // Slight curve
                            info.type = CurveType.Slight;
                        }
                        else if (-0.333f < info.overallDotProduct)
                        {
                            // Meduim curve
                            info.type = CurveType.Medium;
                        }
                        else
                        {
                            // Hairpin
                            info.type = CurveType.Hairpin;
                        }
                    }
                }
                // The lap ended inside an open curve. If curve 0 starts at sample 0, the two meet
                // across the start line, so the open curve is dropped and curve 0 begins where that
                // curve began, before the start line; otherwise the open curve ends at the start line.
                if (0 < auxList.Count && i + 1 == courseInformationArray.Length && auxList[auxList.Count - 1].toIndex == -1)
                {
                    CurveInformation last = auxList[auxList.Count - 1];
                    // Last has not been closed
                    if (auxList[0].fromIndex != 0)
                    {
                        // There is no start. Close it at sample 0, its first non-curve sample
                        last.toIndex = 0;
                        last.overallDotProduct = Vector3.Dot(courseInformationArray[last.fromIndex].direction, courseInformationArray[0].direction);
                        // Runs from the curve's start to the lap end: a curve starting at 980 of
                        // 1000 gets 20.
                        last.length = totalLength - courseInformationArray[last.fromIndex].distance;
                        last.type = 0.9f < last.overallDotProduct ? last.type : 0.5f < last.overallDotProduct ? CurveType.Slight : -0.333f < last.overallDotProduct ? CurveType.Medium : CurveType.Hairpin;
                    }
                    else
                    {
                        // 0th is a valid start. So this ends one a overlapping edge
                        auxList.Remove(last);
                        // If the open curve was curve 0 itself, removing it leaves the list empty
                        // and no curve remains.
                        if (auxList.Count != 0)
                        {
                            // Convert so that it fits a number > totalLength
                            float excessDistance = courseInformationArray[last.fromIndex].distance - totalLength;
                            auxList[0].fromIndex = last.fromIndex;
                            auxList[0].distanceBeginning = excessDistance;
                            auxList[0].length = auxList[0].length - excessDistance;
                            // Type and sharpest step of the whole curve, from both its parts
                            auxList[0].overallDotProduct = Vector3.Dot(courseInformationArray[last.fromIndex].direction, courseInformationArray[auxList[0].toIndex].direction);
                            auxList[0].type = 0.9f < auxList[0].overallDotProduct ? auxList[0].type : 0.5f < auxList[0].overallDotProduct ? CurveType.Slight : -0.333f < auxList[0].overallDotProduct ? CurveType.Medium : CurveType.Hairpin;
                            if (last.maxDot < auxList[0].maxDot)
                            {
                                auxList[0].maxDot = last.maxDot;
                                auxList[0].maxDotIndex = last.maxDotIndex;
                            }
                        }
                    }
                }
            }
            // Calculate normalized apex Points (0..1)
            foreach (var item in auxList)
            {
                // Apex position across the curve: a curve from 10 to 30 with its sharpest step at
                // 16 gives 6 / 20 = 0.3.
                float normalizedApexPoint = (float)(item.maxDotIndex - item.fromIndex) / (float)(item.toIndex - item.fromIndex);
                if (item.toIndex < item.fromIndex)
                {
                    // For a wrapped curve the span counts samples across the start: from 199 to 8
                    // of 200 gives 9, and the apex at 2 is 3 samples in.
                    normalizedApexPoint = (float)((item.maxDotIndex - item.fromIndex + courseInformationArray.Length) % courseInformationArray.Length) / (float)(item.toIndex + (courseInformationArray.Length - item.fromIndex));
                }
                item.normalizedApexPoint = normalizedApexPoint;
            }
            // The built list replaces the array passed by ref.
            curveInformationArray = auxList.ToArray();
            Debug.Log(string.Format("{0} Curves detected successfully!", auxList.Count));
            auxList.Clear();
            auxList = null;
            return;
        }

        /// <summary>
        /// Groups consecutive non-curve samples into straights, closing one when a curve sample
        /// arrives or when its length reaches tweaks.boostAreaMaxLength. After a close, the same
        /// sample is run again. After a length split, that rerun opens the next straight there:
        /// with spacing 5 and maximum 25, a 100-unit straight becomes four 25-unit pieces that
        /// share their boundary samples. After a curve sample, nothing opens. An open straight at
        /// the lap end is handled like an open curve, using the overallLength field.
        /// </summary>
        public void GetStraightInformation(CourseInformation[] courseInformationArray, FloatMinMax dotRange, AnimationCurve dotRangeCurve, float distancePerSample, ref StraightInformation[] straightInformationArray)
        {
            List<StraightInformation> auxList = new List<StraightInformation>(4);
            float length = 0f;
            for (int i = 0; i < courseInformationArray.Length; i++)
            {
                if (auxList.Count != 0 && auxList[auxList.Count - 1].toIndex == -1)
                {
                    // Length of the open straight up to this sample, or 0 when none is open.
                    length = courseInformationArray[i].distance - auxList[auxList.Count - 1].distanceBeginning;
                }
                else
                {
                    length = 0f;
                }
                float normalizedDotProduct = Mathf.Clamp01((courseInformationArray[i].dotProduct - dotRange.min) / dotRange.GetDifference());
                bool isCurve = dotRangeCurve.Evaluate(normalizedDotProduct) <= curvesMaxDotProduct;
                bool makesLongerThanMaxLen = tweaks.boostAreaMaxLength <= length;
                if (isCurve || makesLongerThanMaxLen)
                {
                    if (auxList.Count != 0 && auxList[auxList.Count - 1].toIndex == -1)
                    {
                        // Close current
                        var info = auxList[auxList.Count - 1];
                        info.toIndex = i;
                        info.overallDotProduct = Vector3.Dot(courseInformationArray[info.fromIndex].direction, courseInformationArray[info.toIndex].direction);
                        info.length = courseInformationArray[info.toIndex].distance - courseInformationArray[info.fromIndex].distance;
                        i--; // neccessary to get the flip work
                    }
                }
                else
                {
                    if (auxList.Count == 0 || auxList[auxList.Count - 1].toIndex != -1)
                    {
                        // As with curves, a new straight sample at the lap end extends straight 0
                        // back: 995 of 1000 gives beginning -5 and adds 5 to the length.
                        if (0 < auxList.Count && i + 1 == courseInformationArray.Length && auxList[0].fromIndex == 0)
                        {
                            // The last Info is already missing its toIndex
                            if (auxList[0].fromIndex == 0)
                            {
                                auxList[0].fromIndex = i;
                                auxList[0].distanceBeginning = courseInformationArray[i].distance - overallLength;
                                auxList[0].length = auxList[0].length - auxList[0].distanceBeginning;
                            }
                        }
                        else
                        {
                            auxList.Add(new StraightInformation(i, -1, new FloatMinMax(-1f, -1f), -1f, -1f));
                            auxList[auxList.Count - 1].distanceBeginning = courseInformationArray[i].distance;
                        }
                    }
                }
                // As for curves, a straight open at the lap end is joined to a straight 0 that
                // starts at sample 0, which then begins where it began, before the start line.
                if (0 < auxList.Count && i + 1 == courseInformationArray.Length && auxList[auxList.Count - 1].toIndex == -1)
                {
                    // Last has not been closed
                    if (auxList[0].fromIndex != 0)
                    {
                        // There is no start. Close it at the start line
                        auxList[auxList.Count - 1].toIndex = i;
                        // Length to the lap end: a straight starting at 980 of 1000 gets 20.
                        // Unlike curves, toIndex is set to the last sample rather than 0.
                        auxList[auxList.Count - 1].length = overallLength - auxList[auxList.Count - 1].distanceBeginning;
                    }
                    else
                    {
                        // 0th is a valid start. So this ends one a overlapping edge
                        StraightInformation last = auxList[auxList.Count - 1];
                        auxList.Remove(last);
                        if (auxList.Count != 0)
                        {
                            auxList[0].fromIndex = last.fromIndex;
                            // Straight 0 now starts before the start line: 980 of 1000 gives -20
                            // and adds 20 to its length. If the removed straight was straight 0
                            // itself, the list is left empty.
                            auxList[0].distanceBeginning = last.distanceBeginning - overallLength;
                            auxList[0].length = auxList[0].length - auxList[0].distanceBeginning;
                        }
                    }
                }
            }

            // The built list replaces the array passed by ref.
            straightInformationArray = auxList.ToArray();
            Debug.Log(string.Format("{0} Straight parts detected successfully!", auxList.Count));
            auxList.Clear();
            auxList = null;
        }
    }
}
