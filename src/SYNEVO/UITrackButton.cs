/*
 * Shows one track in a list in one of three forms: track builder, predefined track or custom
 * track. InitTrackButton fills it from a TrackButtonData, freeing textures loaded for the previous
 * track. It sets the surface overlay and the best time, and, when a challenge exists and the user
 * is logged in to Facebook, the challenge colours and the challenger's picture. Custom thumbnails
 * and challenger pictures load asynchronously, and each callback checks that the button still
 * shows the same track or challenger before using the result. Select, Idle and Disable play
 * animator states and record the state, so the sound plays only on entering or leaving Selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Happy.Localization;
using Happy.Facebook;
using Happy.Utils;

namespace SYNEVO
{
	public class UITrackButton : MonoBehaviour
	{
		public enum TrackButtonState
		{
			Idle,
			Disabled,
			Selected
		}

		public GameObject _trackBuilderElements;
		public GameObject _trackRegularElements;
		public Image _trackThumbnailImage;
		public RawImage _trackThumbnailRawImage;
		public Image _trackThumbnailPath;
		public RawImage _trackThumbnailRawPath;
		public Image _trackTypeOverlay;
		public Image _challengeIcon;
		public Image _challengePic;
		public Color _challengeTextHighlightColor;
		public Text _textHeader;
		public Text _textTime;
		public Text _textDescription;
		public Sprite _overlayTarmac;
		public Sprite _overlayGravel;
		public Sprite _overlayMud;
		public Sprite _overlaySnow;
		public Sprite _thumbnailLoading;

		/// <summary>
		/// Textures created for this button from loaded images; the unload methods destroy them
		/// before new ones are loaded.
		/// </summary>
		Texture2D mLoadedThumbImage;
		Texture2D mLoadedThumbPath;
		Texture2D mLoadedChallengePic;

		Action<UITrackButton> mOnClickedHandler;
		Action<UITrackButton> mOnDeleteHandler;
		Action<UITrackButton> mOnShareHandler;

		/// <summary>
		/// Starts as Idle, the enum's default, and only Select, Idle and Disable change it.
		/// </summary>
		TrackButtonState mState;

		public UITrackButton()
		{

		}

		public RectTransform RectTrans { get; private set; }

		public Animator Animator { get; private set; }

		public bool IsTrackBuilderButton
		{
			// Throws if read before InitTrackButton has set Data.
			get { return Data.btnType == TrackButtonType.TrackBuilder; }
		}

		public TrackButtonData Data { get; private set; }

		public ChallengeData Challenge { get; private set; }

		public bool HasChallenge
		{
			get { return Challenge != null; }
		}

		public void Awake()
		{
			// The cast throws if the object's transform is not a RectTransform.
			RectTrans = (RectTransform)transform;
			Animator = GetComponent<Animator>();
		}

		public void SetHandlers( Action<UITrackButton> clickHandler, Action<UITrackButton> deleteHandler, Action<UITrackButton> shareHandler )
		{
			mOnClickedHandler = clickHandler;
			mOnDeleteHandler = deleteHandler;
			mOnShareHandler = shareHandler;
		}

		public void InitTrackButton( TrackButtonData data )
		{
			Data = data;
			// Clearing the challenge keeps a reused button from showing the previous track's
			// challenge; it is set again below only if the new track has one.
			Challenge = null;

			// Textures from the previous track are freed before new ones are requested.
			UnloadThumbImages();
			UnloadFacebookPic();

			if ( data.btnType == TrackButtonType.TrackBuilder )
			{
				_trackBuilderElements.SetActive( true );
				_trackRegularElements.SetActive( false );

				ChangeLabel( data );
				_textHeader.color = Color.white;
				_textDescription.text = "Create a Track";
				_textTime.enabled = false;
				_textDescription.enabled = true;
				_textDescription.GetComponent<LocalizedText>().Reload();
				_challengeIcon.enabled = false;
				_challengePic.enabled = false;
			}
			else
			{
				_trackBuilderElements.SetActive( false );
				_trackRegularElements.SetActive( true );

				if ( data.btnType == TrackButtonType.PredefinedTrack )
					SetPredefinedThumbImages( data );
				else
					LoadCustomThumbImages( data );

				// Only these four surfaces have overlays; any other value throws after the
				// thumbnails have already been set up.
				switch ( data.SurfaceType )
				{
					case SurfaceType.Tarmac:
						_trackTypeOverlay.sprite = _overlayTarmac;
						break;
					case SurfaceType.Gravel:
						_trackTypeOverlay.sprite = _overlayGravel;
						break;
					case SurfaceType.Mud:
						_trackTypeOverlay.sprite = _overlayMud;
						break;
					case SurfaceType.Snow:
						_trackTypeOverlay.sprite = _overlaySnow;
						break;
					default:
						throw new ArgumentOutOfRangeException( "Surface Type " + data.SurfaceType + " not supported" );
				}

				ChangeLabel( Data );

				if ( RaceAnywhere.Instance.highscoreController.HasHighscoreForTrack( data.trackData ) )
				{
					HighscoreEntry entry = RaceAnywhere.Instance.highscoreController.GetHighscoreForTrack( data.trackData );
					_textTime.text = SYNEVOUtils.FormatTimeMs( entry.GetBestTime(), false );
				}
				else
				{
					// Placeholder shown when the track has no best time yet.
					_textTime.text = "--:--.---";
				}

				_textTime.enabled = true;
				_textDescription.enabled = false;

				// A challenge needs a Facebook login, and its best time replaces the player's own
				// in the time text.
				if ( RaceAnywhere.Instance.challengeController.HasChallengeForTrack( data.TrackId ) && RaceAnywhere.Instance.facebookController.Service.IsLoggedIn )
				{
					Challenge = RaceAnywhere.Instance.challengeController.GetChallengeForTrack( data.TrackId );
					_textTime.color = _challengeTextHighlightColor;
					_textHeader.color = _challengeTextHighlightColor;
					_challengeIcon.enabled = true;
					// The picture stays hidden until the challenger's avatar has loaded.
					_challengePic.enabled = false;
					LoadChallengePic();
					_textTime.text = SYNEVOUtils.FormatTimeMs( Challenge.GetBestTime(), false );
				}
				else
				{
					_challengeIcon.enabled = false;
					_challengePic.enabled = false;
					_textTime.color = Color.black;
					_textHeader.color = Color.black;
				}
			}
		}

		void LoadChallengePic()
		{
			// Kept so the callbacks can tell whether the button has since moved on to another
			// challenger.
			string currentChallengerId = Challenge.challengerId;

			RaceAnywhere.Instance.facebookController.Service.RequestUserData( currentChallengerId, ( FacebookUser user ) =>
			{
				// The button may be destroyed while the request runs; Unity's overloaded null
				// check then returns here instead of throwing.
				if ( _challengePic == null || _challengePic.sprite == null )
					return;

				// The picture is requested at the size of the current placeholder sprite's rect.
				RaceAnywhere.Instance.facebookController.Service.LoadProfilePicAsTexture( user, _challengePic.sprite.textureRect.size, this, ( Texture2D tex ) =>
				{
					if ( _challengePic == null || _challengePic.sprite == null )
						return;

					// the challenge may have changed while the picture was loading
					if ( Challenge == null || Challenge.challengerId != currentChallengerId )
						return;

					// When the game requires power-of-two textures, the picture is rescaled before
					// the sprite is made from it.
					if ( RaceAnywhere.Instance.RequirePowerOfTwoTextures )
						TextureUtils.ScaleToClosestPowerOfTwo( tex, false, true );

					mLoadedChallengePic = tex;

					// The sprite covers the whole texture, with its pivot at the centre.
					_challengePic.sprite = Sprite.Create( tex, new Rect( 0f, 0f, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ) );
					_challengePic.sprite.name = "FbChallengerAvatarImage";
					_challengePic.enabled = true;
				},
				( string error ) =>
				{
					Debug.Log( "Failed loading FB Pic in TrackButton " + error );
				} );
			},
			( string error ) =>
			{
				Debug.Log( "Failed loading FB Pic in TrackButton " + error );
			} );
		}

		public void UnloadThumbImages()
		{
			// Each texture is detached from its RawImage before it is destroyed.
			_trackThumbnailRawImage.texture = null;
			if ( mLoadedThumbImage != null )
			{
				Destroy( mLoadedThumbImage );
				mLoadedThumbImage = null;
			}

			_trackThumbnailRawPath.texture = null;
			if ( mLoadedThumbPath != null )
			{
				Destroy( mLoadedThumbPath );
				mLoadedThumbPath = null;
			}
		}

		public void DestroySpritesheet()
		{
			UnloadTexture( _overlayTarmac );
			UnloadTexture( _overlayGravel );
			UnloadTexture( _overlayMud );
			UnloadTexture( _overlaySnow );
			UnloadTexture( _thumbnailLoading );
		}

		void UnloadTexture( Sprite sprite )
		{
			// Frees the texture behind each overlay and loading sprite, skipping null sprites or
			// textures.
			if ( sprite != null && sprite.texture != null )
				Resources.UnloadAsset( sprite.texture );
		}

		public void UnloadFacebookPic()
		{
			// Only runs while the picture object is active, and only for a loaded picture: the
			// placeholder's texture is shared.
			if ( _challengePic != null && _challengePic.gameObject.activeSelf && mLoadedChallengePic != null )
			{
				_challengePic.enabled = false;
				Resources.UnloadAsset( _challengePic.sprite.texture );
				Destroy( _challengePic.sprite.texture );
				mLoadedChallengePic = null;
			}
		}

		void SetPredefinedThumbImages( TrackButtonData data )
		{
			_trackThumbnailImage.enabled = true;
			_trackThumbnailRawImage.enabled = false;
			// Predefined tracks use sprites from the data; the path sprite stays hidden until
			// Select shows it.
			_trackThumbnailImage.sprite = data.preDefinedThumbImage;

			_trackThumbnailPath.enabled = false;
			_trackThumbnailRawPath.enabled = false;
			_trackThumbnailPath.sprite = data.preDefinedThumbPath;
		}

		void LoadCustomThumbImages( TrackButtonData data )
		{
			_trackThumbnailImage.enabled = true;
			// The loading sprite stays visible until both custom textures have arrived.
			_trackThumbnailImage.sprite = _thumbnailLoading;
			_trackThumbnailRawImage.enabled = false;

			_trackThumbnailPath.enabled = false;
			_trackThumbnailRawPath.enabled = false;

			RaceAnywhere.Instance.trackController.LoadImageThumbnail( data.trackData, ( Texture2D thumb ) =>
			{
				// A button given another track meanwhile drops this track's thumbnails.
				if ( Data != data )
				{
					Destroy( thumb );
					return;
				}

				mLoadedThumbImage = thumb;
				// The textures are applied only once both exist, so each callback checks for the
				// other one.
				if ( mLoadedThumbPath != null )
					ApplyLoadedCustomThumbImages();

				RaceAnywhere.Instance.trackController.LoadPathThumbnail( data.trackData, ( Texture2D pathThumb ) =>
				{
					if ( Data != data )
					{
						Destroy( pathThumb );
						return;
					}

					mLoadedThumbPath = pathThumb;
					if ( mLoadedThumbImage != null )
						ApplyLoadedCustomThumbImages();
				},
				( string errMsg ) =>
				{
					// On either error the loading sprite simply stays.
					Debug.LogError( errMsg );
				} );
			},
			( string errMsg ) =>
			{
				Debug.LogError( errMsg );
			} );
		}

		void ApplyLoadedCustomThumbImages()
		{
			_trackThumbnailImage.enabled = false;
			_trackThumbnailRawImage.enabled = true;
			_trackThumbnailRawImage.texture = mLoadedThumbImage;

			_trackThumbnailPath.enabled = false;
			// The path overlay shows only for a selected button, so a selection made before
			// loading finished still shows it.
			_trackThumbnailRawPath.enabled = mState == TrackButtonState.Selected;
			_trackThumbnailRawPath.texture = mLoadedThumbPath;
		}

		public void Select()
		{
			// Predefined tracks show the path sprite, custom tracks the loaded path texture, and
			// the builder shows neither; any other type throws.
			switch ( Data.btnType )
			{
				case TrackButtonType.TrackBuilder:
					Animator.Play( "SelectedTrackBuilder" );
					_trackThumbnailRawPath.enabled = false;
					_trackThumbnailPath.enabled = false;
					break;
				case TrackButtonType.PredefinedTrack:
					Animator.Play( "SelectedPredefined" );
					_trackThumbnailRawPath.enabled = false;
					_trackThumbnailPath.enabled = true;
					break;
				case TrackButtonType.CustomTrack:
					Animator.Play( "SelectedCustom" );
					_trackThumbnailRawPath.enabled = true;
					_trackThumbnailPath.enabled = false;
					break;
				default:
					throw new ArgumentOutOfRangeException( "Type " + Data.btnType + " not supported" );
			}

			// The sound plays on the change into Selected, not on repeated selects.
			if ( mState != TrackButtonState.Selected )
				AudioController.Play( "Left" );

			mState = TrackButtonState.Selected;
		}

		public void Idle()
		{
			Animator.Play( "Idle" );
			_trackThumbnailRawPath.enabled = false;
			_trackThumbnailPath.enabled = false;

			// Leaving Selected plays the same sound; otherwise Idle and Disable stay silent.
			if ( mState == TrackButtonState.Selected )
				AudioController.Play( "Left" );

			mState = TrackButtonState.Idle;
		}

		public void Disable()
		{
			Animator.Play( "Disabled" );
			_trackThumbnailRawPath.enabled = false;
			_trackThumbnailPath.enabled = false;

			if ( mState == TrackButtonState.Selected )
				AudioController.Play( "Left" );

			mState = TrackButtonState.Disabled;
		}

		public void OnTrackButtonClicked()
		{
			// The shared block stops a second click reaching a handler. All interactables are
			// blocked even when no handler is set.
			if ( UIPanel.IsBlocked() )
				return;

			RaceAnywhere.Instance.UI.BlockInteractables();

			if ( mOnClickedHandler != null )
				mOnClickedHandler( this );
		}

		public void OnTrackDeleteClicked()
		{
			if ( UIPanel.IsBlocked() )
				return;

			RaceAnywhere.Instance.UI.BlockInteractables();

			if ( mOnDeleteHandler != null )
				mOnDeleteHandler( this );
		}

		public void OnTrackShareClicked()
		{
			if ( UIPanel.IsBlocked() )
				return;

			RaceAnywhere.Instance.UI.BlockInteractables();

			if ( mOnShareHandler != null )
				mOnShareHandler( this );
		}

		public void ChangeLabel( TrackButtonData trackButtonData )
		{
			// Predefined names go through localization; custom names are shown as stored.
			if ( trackButtonData.btnType == TrackButtonType.PredefinedTrack )
				ChangeLabel( LocalizationService.Instance.GetLocalizedText( trackButtonData.TrackName ) );
			else
				ChangeLabel( trackButtonData.TrackName );
		}

		public void ChangeLabel( string label )
		{
			// Unity's overloaded == makes this true when the button has been destroyed but a
			// callback still calls it.
			if ( this == null )
			{
				Debug.LogError( "Kill the ref to this func!" );
				return;
			}

			if ( _textHeader == null )
			{
				Debug.LogError( string.Format( "textHeader is missing on {0} !!!", name ) );
				return;
			}

			_textHeader.text = label;
		}

		public void UpdateLabel()
		{
			// Does nothing before InitTrackButton has run.
			if ( Data == null )
				return;

			ChangeLabel( Data );
		}
	}
}
