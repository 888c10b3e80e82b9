using System;

using UnityEngine;
using UnityEngine.UI;

namespace Happy.Localization
{
	/// <summary>
	/// Writes the text of textId into the Text on its object when enabled, on SetTextId and Reload,
	/// and whenever the language changes, then raises EventTextUpdated. While disabled it leaves the
	/// Text alone.
	/// </summary>
	[RequireComponent( typeof( Text ) )]
	public class LocalizedText : MonoBehaviour
	{
		public string textId = string.Empty;
		
		public event Action EventTextUpdated;
		
		private Text text;
		
		private void Awake()
		{
			this.text = this.GetComponent<Text>();
		}
		
		private void OnEnable()
		{
			LocalizationService.Instance.EventLanguageChanged += this.Reload;
			this.Reload();
		}
		
		private void OnDisable()
		{
			LocalizationService.Instance.EventLanguageChanged -= this.Reload;
		}
		
		public void SetTextId( string textId )
		{
			this.textId = textId;
			this.Reload();
		}
		
		public void Reload()
		{
			if( !this.enabled )
			{
				return;
			}
			this.text.text = LocalizationService.Instance.GetLocalizedText( this.textId );
			if( this.EventTextUpdated != null )
			{
				this.EventTextUpdated();
			}
		}
	}
}
