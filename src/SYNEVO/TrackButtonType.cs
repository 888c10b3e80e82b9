/*
 * The three kinds of track button: builder, predefined track, custom track.
 */
namespace SYNEVO
{
    public enum TrackButtonType
    {
        TrackBuilder,
        PredefinedTrack,
        CustomTrack
    }
}
