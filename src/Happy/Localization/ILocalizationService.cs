using System;

using UnityEngine;

namespace Happy.Localization
{
	public interface ILocalizationService
	{
		/// <summary>
		/// Setting another language raises EventLanguageChanged.
		/// </summary>
		SystemLanguage Language { get; set; }
		
		event Action EventLanguageChanged;
		
		/// <summary>
		/// The text of key in the current language, else the English one, else key itself.
		/// </summary>
		string GetLocalizedText( string key );
	}
}
