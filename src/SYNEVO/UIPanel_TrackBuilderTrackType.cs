/*
 * Adds only a public continue-button animator field to the base panel, with no behaviour.
 */
using UnityEngine;
using Happy.Localization;
using Happy;

namespace SYNEVO
{
    public sealed class UIPanel_TrackBuilderTrackType : UIPanel
    {
		public Animator _continueButtonAnimator;

        public UIPanel_TrackBuilderTrackType()
        {

        }
    }
}
