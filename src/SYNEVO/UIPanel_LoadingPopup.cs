using UnityEngine;
using System;

namespace SYNEVO
{
	/// <summary>
	/// UI panel that controls the loading popup and its cancel button.
	/// </summary>
    public class UIPanel_LoadingPopup : UIPanel 
	{	
		public Action CancelCallback;
		
        public UIPanel_LoadingPopup()
        {
			
        }

		public void OnPressCancel()
		{
			if ( IsBlocked() )
				return;

			// Interaction is blocked before the callback check, so a press with no callback still
			// leaves the popup blocked.
			BlockInteraction();

			if( CancelCallback == null )
			{
				Happy.Feedback_.Feedback.Warning( "LoadingPopup", "Ignoring button press because callback is not defined" );
				return;
			}
			
			CancelCallback();
		}
	}
}
