using System;
using System.Collections.Generic;

using UnityEngine;

using Happy.Feedback_;

namespace Happy.Localization
{
	/// <summary>
	/// Texts from the tab-separated TextAsset Resources/Localization: the first line is
	/// "key", then one SystemLanguage name per column (English first); every other line is a key
	/// and its texts in those columns. An empty cell falls back to English.
	/// </summary>
	public class LocalizationService : ILocalizationService
	{
		private const string LOG_TAG = "Localization";
		private const string TEXTS_RESOURCE = "Localization";
		
		static private LocalizationService instance;
		
		static public LocalizationService Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new LocalizationService();
				}
				return instance;
			}
		}
		
		private readonly Dictionary<SystemLanguage, Dictionary<string, string>> texts = new Dictionary<SystemLanguage, Dictionary<string, string>>();
		private SystemLanguage language = SystemLanguage.English;
		
		public event Action EventLanguageChanged;
		
		private LocalizationService()
		{
			this.Load();
		}
		
		public SystemLanguage Language
		{
			get { return this.language; }
			set
			{
				if( value == this.language )
				{
					return;
				}
				this.language = value;
				if( this.EventLanguageChanged != null )
				{
					this.EventLanguageChanged();
				}
			}
		}
		
		/// <summary>
		/// null and "" come back as they are, like any key without a text (e.g. a user's track name).
		/// </summary>
		public string GetLocalizedText( string key )
		{
			if( string.IsNullOrEmpty( key ) )
			{
				return key;
			}
			string text;
			if( this.TryGetText( this.language, key, out text ) || this.TryGetText( SystemLanguage.English, key, out text ) )
			{
				return text;
			}
			return key;
		}
		
		private bool TryGetText( SystemLanguage lang, string key, out string text )
		{
			Dictionary<string, string> table;
			text = null;
			return this.texts.TryGetValue( lang, out table ) && table.TryGetValue( key, out text );
		}
		
		private void Load()
		{
			TextAsset asset = Resources.Load( TEXTS_RESOURCE ) as TextAsset;
			if( asset == null )
			{
				Feedback.Error( LOG_TAG, "No texts found at Resources/" + TEXTS_RESOURCE );
				return;
			}
			
			string[] lines = asset.text.Replace( "\r", string.Empty ).Split( '\n' );
			string[] header = lines[ 0 ].Split( '\t' );
			SystemLanguage[] columns = new SystemLanguage[ header.Length ];
			for( int c = 1; c < header.Length; c++ )
			{
				columns[ c ] = (SystemLanguage)Enum.Parse( typeof( SystemLanguage ), header[ c ] );
				this.texts[ columns[ c ] ] = new Dictionary<string, string>();
			}
			
			for( int i = 1; i < lines.Length; i++ )
			{
				string[] cells = lines[ i ].Split( '\t' );
				for( int c = 1; c < cells.Length && c < columns.Length; c++ )
				{
					if( cells[ c ] != string.Empty )
					{
						this.texts[ columns[ c ] ][ cells[ 0 ] ] = cells[ c ];
					}
				}
			}
		}
	}
}
