/*
 * Runs the in-app track builder as a state machine. The player picks a photo from the camera or
 * gallery, the photo is checked and downscaled, and the player then traces a closed loop over it
 * with the pointer. That loop becomes a saved track with two thumbnails and a chosen surface type.
 * UI callbacks drive each step, and each checks CurrentState before acting, otherwise only logging
 * an error; Update polls input only while drawing. The shared track object carries the recorded
 * points, their visuals and colliders, and the MegaShape path and loft across all steps, and
 * coroutines delay several transitions so panels can hide first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Happy.Utils;
using Norvatia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SYNEVO.DebugOutputExtensions;

namespace SYNEVO {
	/// <summary>
	/// Singleton component that owns the whole flow; Start calls Init and Update forwards each
	/// frame to Run, so the other methods assume Init has already cached the camera defaults and
	/// power-of-two limits.
	/// </summary>
	public sealed class TrackBuilderBehaviour : SingletonMonoBehaviour<TrackBuilderBehaviour> {
		/// <summary>
		/// States in flow order: Idle, ChooseSource, TakePicture or TakeGalleryPicture,
		/// LoadAndValidatePicture, optionally LoadAndValidatePictureComplete, StartDrawing,
		/// Drawing, then DrawError or DrawingCompleted, then CreatingTrackAssets, SelectSurface and
		/// SurfaceSelected. Each transition method lists the states it accepts.
		/// </summary>
		public enum State {
			Idle,
			ChooseSource,
			TakePicture,
			TakeGalleryPicture,
			LoadAndValidatePicture,
			LoadAndValidatePictureComplete,
			StartDrawing,
			Drawing,
			DrawError,
			DrawingCompleted,
			CreatingTrackAssets,
			SelectSurface,
			SurfaceSelected
		}

		#region Serialized Fields ================================================================

		/// <summary>
		/// Orthographic camera whose orthographicSize and Screen.height define CamToWorldScale. It
		/// is switched off in Init, while the source popup shows and while the thumbnail renders.
		/// </summary>
		public Camera _trackBuilderCam;

		/// <summary>
		/// Separate camera used only to render the path thumbnail; PrepareRenderPathThumbnail moves
		/// and zooms it, and RestoreSceneAfterRenderPathThumbnail resets it.
		/// </summary>
		public Camera _renderToTexCam;
		/// <summary>
		/// Shows the validated photo; it is hidden while a new picture is requested and sized by
		/// FitRawImageToTexture.
		/// </summary>
		public RawImage _background;
		/// <summary>
		/// Parent of the point visuals and segment capsules; its Canvas.planeDistance sets the z of
		/// the raycast origin so rays run in the capsules' plane.
		/// </summary>
		public RectTransform _recordedPointsParent;
		/// <summary>
		/// Area the photo is fitted into; its sizeDelta drives both the photo size and the drawing
		/// rectangles.
		/// </summary>
		public RectTransform _rawImageCanvas;

		/// <summary>
		/// Popup shown when WebCamTexture reports no devices; closing it returns to ChooseSource.
		/// </summary>
		public PopupDataTemplate _noCameraPopup;

		#endregion

		#region Serializable Datatypes ============================================================

		/// <summary>
		/// Everything one build session needs: prefabs, the textures collected so far, the live
		/// MegaShape objects and the recorded points. recordedPoints and recordedPointsViz grow
		/// together, one entry per point. recordedCapsules gets one entry per point after the
		/// first, because AddTrackPoints places no capsule for the first point.
		/// </summary>
		[Serializable]
		public class TrackBuildupData {
			/* required prefabs */
			public GameObject pointPrefab   = null;
			/// <summary>
			/// Used only for the first recorded point; PlacePointVisual scales it by closeDistance
			/// so it shows the area in which the loop closes.
			/// </summary>
			public GameObject startPointPrefab = null;
			/// <summary>
			/// Prefab for the path spline; the instance gets its knots from the recorded points in
			/// UpdateMegaShape.
			/// </summary>
			public MegaShape megaShapePrefab = null;
			/// <summary>
			/// Loft prefab that builds the track mesh by sweeping the cross section along the path;
			/// its first layer is wired to megaShape and megaCross.
			/// </summary>
			public MegaShapeLoft megaLoftPrefab = null;
			/// <summary>
			/// Cross-section prefab; PrepareRenderPathThumbnail moves the first two knots of a copy
			/// to set the thumbnail line width.
			/// </summary>
			public MegaShape megaCrossPrefab = null;
			/// <summary>
			/// Material put on the temporary loft copy so the thumbnail render differs from the
			/// on-screen blueprint look.
			/// </summary>
			public Material snapshotMaterial = null;

			/* this is the texture data collected while the app is running */
			public Texture2D backgroundTexture;
			/// <summary>
			/// Copy of backgroundTexture, scaled and cropped to backgroundThumbnailWidth by
			/// backgroundThumbnailHeight.
			/// </summary>
			public Texture2D backgroundTextureThumbnail;
			/// <summary>
			/// Render of the path alone, renderToDiskTexWidth by renderToDiskTexHeight, ARGB32.
			/// </summary>
			public Texture2D pathThumbnail;

			/* while the app is running this holds helper stuff */
			public MegaShape megaShape;
			public MegaShapeLoft megaLoft;
			public MegaShape megaCross;
			/// <summary>
			/// Created in Init; FillAndSaveTrackData draws each track's seed from it.
			/// </summary>
			public System.Random random;
			/// <summary>
			/// Each point is stored as pixel x / Screen.width and pixel y / Screen.height, both in
			/// 0..1, so x and y use different units; code that needs distances converts x by
			/// Screen.width / Screen.height first.
			/// </summary>
			public List<Vector3> recordedPoints = new List<Vector3> ( );
			/// <summary>
			/// Point visuals in placement order; index 0 is the start point made from
			/// startPointPrefab.
			/// </summary>
			public List<GameObject> recordedPointsViz = new List<GameObject> ( );
			/// <summary>
			/// Capsule triggers, one per segment between consecutive points, hit by the raycast in
			/// TestRayAndClampMouse.
			/// </summary>
			public List<CapsuleCollider> recordedCapsules = new List<CapsuleCollider> ( );

			/// <summary>
			/// Replaced by a new instance in FillAndSaveTrackData each time assets are created.
			/// </summary>
			public TrackData data = new TrackData ( );
		}

		/// <summary>
		/// Drawing tunables. The distances are in height-normalized units, meaning pixels divided
		/// by Screen.height, so on a 1080 pixel tall screen minDistance 0.05 is 54 pixels in either
		/// axis.
		/// </summary>
		[Serializable]
		public class TrackDrawProperties {
			/// <summary>
			/// Pointer-to-start distance below which the loop can close; also sets the start point
			/// visual's scale.
			/// </summary>
			public float closeDistance = 0.2f;
			/// <summary>
			/// Spacing between recorded points; longer steps are cut down to this length in
			/// AddTrackPoints.
			/// </summary>
			public float minDistance = 0.05f;
			/// <summary>
			/// Pointer movement since the last point that counts as moved and triggers a mesh
			/// rebuild.
			/// </summary>
			public float moveUpdateDistance = 0.001f;
			/// <summary>
			/// Inset of the drawing rectangle from the photo edges, as a fraction of Screen.height.
			/// </summary>
			public float drawingRectBorder = 0.05f;
			/// <summary>
			/// Lower bound on the dot product of the previous and next segment directions; -0.7
			/// rejects turns sharper than about 134 degrees.
			/// </summary>
			public float minAngle = -0.7f;
			/// <summary>
			/// Number of newest point visuals left unfaded while drawing.
			/// </summary>
			public int numVisiblePoints = 3;
		}

		#endregion

		//===============================================================================================
		//===============================================================================================

		#region Fields (State) ====================================================================

		private const int renderToDiskTexWidth = 512;
		/// <summary>
		/// Path thumbnail height; with the width this gives the 512/400 = 1.28 aspect the render
		/// camera is fitted to.
		/// </summary>
		private const int renderToDiskTexHeight = 400;
		/// <summary>
		/// Border added on each side of the track bounds, as a fraction of their width or height.
		/// </summary>
		private const float renderToDiskBorderPercent = 0.2f;
		/// <summary>
		/// Multiplies the cross-section half width of the thumbnail loft together with the scale
		/// factor and a factor of 3.
		/// </summary>
		private const float renderToDiskTrackThickness = 1.1f;

		/// <summary>
		/// Background thumbnail width; the thumbnail is taller than wide, unlike the path
		/// thumbnail.
		/// </summary>
		private const int backgroundThumbnailWidth = 400;
		private const int backgroundThumbnailHeight = 512;
		
		/// <summary>
		/// Photos narrower or shorter than these minimums are rejected with the invalid picture
		/// popup.
		/// </summary>
		private const int sourceImageMinWidth = 320;
		private const int sourceImageMinHeight = 240;
		/// <summary>
		/// Larger photos are scaled down to fit inside this width and height, keeping their aspect
		/// ratio.
		/// </summary>
		private const int sourceImageMaxWidth = 2048;
		private const int sourceImageMaxHeight = 1536;
		/// <summary>
		/// Allowed range for width / height; photos outside it are rejected before any resizing.
		/// </summary>
		private const float sourceImageMinAspectRatio = 0.5294118f;
		private const float sourceImageMaxAspectRatio = 1.8888888f;

		/// <summary>
		/// Tolerance on minDistance: a step longer than 1.05 * minDistance is shortened to exactly
		/// minDistance, and a closing step must be shorter than that.
		/// </summary>
		private const float factorLongMinDist = 1.05f;
		/// <summary>
		/// A capsule hit closer than 1.1 * minDistance blocks adding a point.
		/// </summary>
		private const float factorLongerThanLongMinDist = 1.1f;

		/* public exposed for subscribers */
		public Action<State> EventBeforeStateChange = x => { };
		/// <summary>
		/// Both events default to empty lambdas, so CurrentState can invoke them without null
		/// checks; they receive the new state.
		/// </summary>
		public Action<State> EventAfterStateChange = x => { };

		/* state and factory data */
		private Blur blur;
		/// <summary>
		/// True when quality was Default at Begin. It gates switching to Low quality with blur
		/// bypassed while drawing, and switching back later.
		/// </summary>
		private bool wasBlurred;
		/// <summary>
		/// Panel currently owned by the builder; it is set to null when a panel hides and stays
		/// null until the next panel is fetched, which Run relies on in StartDrawing.
		/// </summary>
		private UIPanel mCurrentPanel;
		private State mCurrentState = State.Idle;
		/// <summary>
		/// Public so the inspector can assign prefabs; runtime fields are filled as the flow goes
		/// on.
		/// </summary>
		public TrackBuildupData track = new TrackBuildupData ( );
		public TrackDrawProperties drawProperties = new TrackDrawProperties ( );
		/// <summary>
		/// When false, a validated picture stops at LoadAndValidatePictureComplete instead of going
		/// straight to StartDrawing.
		/// </summary>
		[HideInInspector] public bool startDrawingAfterLoad = true;

		/* camera data */
		private WebCamTexture webCamTexture;
		/// <summary>
		/// Largest power of two not above sourceImageMaxWidth, computed in Init.
		/// </summary>
		private int sourceImageMaxPowerOfTwoWidth;
		private int sourceImageMaxPowerOfTwoHeight;

		/* drawing data */
		private Vector3 mCurrentNormalizedMousePos = Vector2.zero;
		/// <summary>
		/// Normalized position of the last placed point.
		/// </summary>
		private Vector3 mlastUsedNormalizedMousePos = Vector3.zero;
		/// <summary>
		/// Pointer position with both axes divided by Screen.height, so distances are equal in x
		/// and y. At 1920x1080, pixel (960, 540) is (0.889, 0.5) here and (0.5, 0.5) in the
		/// normalized field.
		/// </summary>
		private Vector3 mCurrentMousePosHeightNormalized = Vector2.zero;
		private Vector3 mlastUsedMousePosHeightNormalized = Vector3.zero;
		/// <summary>
		/// Set when the loop closes; afterwards held-pointer input is ignored and the spline is
		/// built closed.
		/// </summary>
		private bool mTrackClosed = false;
		/// <summary>
		/// orthographicSize of the builder camera, used as the base zoom of the render camera and
		/// to restore it.
		/// </summary>
		private float mCamDefaultSize;
		private Vector3 mCamDefaultPos;
		/// <summary>
		/// Z of the raycast origin, taken from the points canvas so rays meet the capsules.
		/// </summary>
		private float mPointsCanvasPlaneDist;
		/// <summary>
		/// Pixel rectangle of the fitted photo inside the canvas; its origin offsets the saved
		/// points.
		/// </summary>
		private Rect mRawTextureRect;
		/// <summary>
		/// Photo rectangle shrunk on every side by the border; Input.mousePosition is clamped to
		/// it.
		/// </summary>
		private Rect mDrawingRect;

		/* render to disk data */
		private MegaShapeLoft mRenderToTexMegaLoft;
		/// <summary>
		/// Temporary copies of the loft and cross section; they exist only between
		/// PrepareRenderPathThumbnail and RestoreSceneAfterRenderPathThumbnail.
		/// </summary>
		private MegaShape mRenderToTexMegaCross;

		#endregion

		//===============================================================================================
		//===============================================================================================

		#region Init and Run ======================================================================

		private State CurrentState {
			get {
				return mCurrentState;
			}
			// Events fire only on a real change. EventBeforeStateChange runs while mCurrentState
			// still holds the old value, and both get the new one.
			set {
				if ( mCurrentState != value ) {
					EventBeforeStateChange ( value );
					mCurrentState = value;
					EventAfterStateChange ( value );
				}
			}
		}

		/// <summary>
		/// World units per screen pixel; for example orthographicSize 5 on a 1000 pixel tall screen
		/// gives 10 / 1000 = 0.01.
		/// </summary>
		private float CamToWorldScale {
			get {
				return 2 * _trackBuilderCam.orthographicSize / Screen.height;
			}
		}

		/// <summary>
		/// Caches values that later steps reset to or measure against, so it must run before any
		/// drawing or thumbnail rendering. Returns this for chaining.
		/// </summary>
		public TrackBuilderBehaviour Init ( ) {
			mPointsCanvasPlaneDist = _recordedPointsParent.GetComponent <Canvas> ( ).planeDistance;

			// A new generator per Init, used only for track seeds.
			track.random = new System.Random ( );

			CurrentState = State.Idle;
			_trackBuilderCam.gameObject.SetActive ( false );
			
			// Stored before anything can change the zoom, since
			// RestoreSceneAfterRenderPathThumbnail resets the render camera to these.
			mCamDefaultSize = _trackBuilderCam.orthographicSize;
			mCamDefaultPos = _trackBuilderCam.transform.localPosition;
			
			// If ClosestPowerOfTwo rounds up past the limit, halving gives the largest power of
			// two below it; 2048 is itself a power of two and stays.
			sourceImageMaxPowerOfTwoWidth = Mathf.ClosestPowerOfTwo ( sourceImageMaxWidth );
			if ( sourceImageMaxPowerOfTwoWidth > sourceImageMaxWidth ) {
				sourceImageMaxPowerOfTwoWidth /= 2;
			}

			// 1536 lies halfway between 1024 and 2048; a result of 2048 is halved, so the height
			// limit ends up 1024 either way.
			sourceImageMaxPowerOfTwoHeight = Mathf.ClosestPowerOfTwo ( sourceImageMaxHeight );
			if ( sourceImageMaxPowerOfTwoHeight > sourceImageMaxHeight ) {
				sourceImageMaxPowerOfTwoHeight /= 2;
			}

			return this;
		}

		/// <summary>
		/// Entry point from the menus; only works from Idle. It hides Options, notes whether blur
		/// handling is needed and opens the source chooser.
		/// </summary>
		public TrackBuilderBehaviour Begin () {
			if ( CurrentState == State.Idle ) {
				RaceAnywhere.Instance.UI.GetPanel ( "Options", false, false ).HidePanel ( );

				if ( RaceAnywhere.runtimeQuality == RaceAnywhere.RuntimeQuality.Default ) {
					wasBlurred = true;
				}

				ChooseSource ( );
			} else {
				Debug.LogError ( "Can not start Trackbuilder when not idle!" );
			}

			return this;
		}

		//===============================================================================================
		//===============================================================================================

		public void Run ( float dTime ) {
			// Only StartDrawing and Drawing poll input each frame; every other state waits for UI
			// callbacks, picker callbacks or coroutines. dTime is not used.
			switch ( CurrentState ) {
			case State.Idle:
				break;

			case State.ChooseSource:
				break;

			case State.TakePicture:
				UpdateStateTakePicture ( );
				break;

			case State.TakeGalleryPicture:
				UpdateStateTakePicture ( );
				break;

			case State.LoadAndValidatePicture:
				break;

			case State.LoadAndValidatePictureComplete:
				break;

			case State.StartDrawing:
				// After Back the panel is gone while the builder waits to return to ChooseSource.
				if ( Input.anyKeyDown && mCurrentPanel != null ) {
					// Input.anyKeyDown also reports mouse presses, so the tap that starts drawing
					// only changes state. Points are recorded from the next frame on while the
					// button is still held.
					Drawing ( );
				}
				break;

			case State.Drawing:
				UpdateDrawing ( );
				break;

			case State.DrawError:
				break;

			case State.DrawingCompleted:
				break;

			case State.CreatingTrackAssets:
				break;

			case State.SelectSurface:
				break;

			case State.SurfaceSelected:
				break;

			default:
				// Reached only for a value outside the enum.
				throw new ArgumentOutOfRangeException ( "Unknwon state " + CurrentState );
			}
		}

		#endregion

		//===============================================================================================
		//===============================================================================================

		#region States ============================================================================

		private void ChooseSource () {
			// LoadAndValidatePicture is accepted so the invalid picture popup can return here;
			// TakePicture is accepted for the no-camera popup and cancelled pickers.
			if ( CurrentState == State.Idle
			|| CurrentState == State.TakePicture
			|| CurrentState == State.TakeGalleryPicture
			|| CurrentState == State.StartDrawing
			|| CurrentState == State.DrawError
			|| CurrentState == State.DrawingCompleted
			|| CurrentState == State.LoadAndValidatePicture ) {
				// Fetched lazily from the main camera; LoadAndValidatePicture relies on blur
				// already being set, and ChooseSource always runs before it.
				if ( blur == null ) {
					blur = Camera.main.GetComponent <Blur> ( );
				}

				// Undoes the Low quality and blur bypass that LoadAndValidatePicture applied, so
				// the chooser shows with the normal look.
				if ( wasBlurred ) {
					RaceAnywhere.runtimeQuality = RaceAnywhere.RuntimeQuality.Default;
					blur.bypass = false;
					blur.enabled = true;
				}
				
				_trackBuilderCam.gameObject.SetActive ( false );

				// The chooser appears after 0.5 s; the string "Back" is passed to SetPornCamState
				// on the panel.
				mCurrentPanel = RaceAnywhere.Instance.UI.GetPanel ( "TrackBuilderPopupSource", true, false );
				mCurrentPanel.SetDelay ( 0.5f );
				mCurrentPanel.ShowPanel ( "TrackBuilderPopupSource" );
				mCurrentPanel.SetPornCamState ( "Back" );
				// Set last, once the panel exists, because TakePicture, BrowseGallery and
				// ChooseSourceBack use mCurrentPanel when in this state.
				CurrentState = State.ChooseSource;
			} else {
				Debug.LogError ( "Can not ChooseSource when not Idle/TakePicture/TakeGalleryPicture/StartDrawing/DrawError/DrawingCompleted!" );
			}
		}

		//===============================================================================================
		//===============================================================================================
		
		public void TakePicture () {
			// Hides the chooser and clears the panel reference, then starts the picker after the
			// same 0.5 s the hide uses.
			if ( CurrentState == State.ChooseSource ) {
				mCurrentPanel.HidePanel ( );
				mCurrentPanel = null;
				StartCoroutine ( Co_WaitAndTakePicture (0.5f) );
			} else {
				Debug.LogError ( "Can not TakePicture when not ChooseSource!" );
			}
		}		
		
		//===============================================================================================
		//===============================================================================================

		IEnumerator Co_WaitAndTakePicture ( float delay ) {
			// Waits so the panel hide finishes before the native picker takes over the screen.
			yield return new WaitForSeconds ( delay );
			
			// Set before the device check so the no-camera popup's ChooseSource call is accepted
			// from TakePicture.
			CurrentState = State.TakePicture;

			/* native camera - Android */
			if ( WebCamTexture.devices.Length > 0 ) {
				// Subscribed just before the request; the handler removes itself on its first
				// call, so repeated requests do not stack handlers.
				SA_Singleton <AndroidCamera>.instance.OnImagePicked += OnImagePickedAndroid;
				SA_Singleton <AndroidCamera>.instance.GetImageFromCamera ( );
			} else {
				Debug.LogWarning ( "No camera detected" );
				UIPanel_Popup.ShowPopupInstant ( _noCameraPopup, popup => {
					ChooseSource ();
				} );
				yield break;
			}

			// Runs right after the request, before any image arrives: the builder camera turns on,
			// old points are cleared and the old photo is hidden until the new one passes
			// validation.
			_trackBuilderCam.gameObject.SetActive ( true );
			
			RemoveAllRecordedPointVisualizations ();
			
			_background.enabled = false;
		}
		
		//===============================================================================================
		//===============================================================================================

		public void BrowseGallery () {
			// Same pattern as TakePicture but opens the gallery after a 0.5 s delay.
			if ( CurrentState == State.ChooseSource ) {
				mCurrentPanel.HidePanel ( );
				mCurrentPanel = null;
				StartCoroutine ( Co_WaitAndBrowseGallery (0.5f) );
			} else {
				Debug.LogError ( "Can not TakeGalleryPicture when not ChooseSource!" );
			}
		}

		//===============================================================================================
		//===============================================================================================

		IEnumerator Co_WaitAndBrowseGallery ( float delay ) {
			yield return new WaitForSeconds ( delay );
			
			// Unlike the camera path, there is no device check, and the scene is reset before the
			// gallery request is made.
			CurrentState = State.TakeGalleryPicture;

			_trackBuilderCam.gameObject.SetActive ( true );
			
			_background.enabled = false;
			RemoveAllRecordedPointVisualizations ();

			SA_Singleton <AndroidCamera>.instance.OnImagePicked += OnImagePickedAndroid;
			SA_Singleton <AndroidCamera>.instance.GetImageFromGallery ();
		}

		//===============================================================================================
		//===============================================================================================
		
		void OnImagePickedAndroid( AndroidImagePickResult result ) {
			// Unsubscribes first so a later request gets a fresh single callback.
			SA_Singleton <AndroidCamera>.instance.OnImagePicked -= OnImagePickedAndroid;

			Debug.Log ( "OnImagePicked (Android)" );
			if ( result.IsSucceeded ) {
				if ( result.image != null ) {
					// The previous photo is destroyed before the new one takes its place.
					DestroyBackgroundTexture ( );
					track.backgroundTexture = result.image;
					// Accepted only because the waiting coroutine already set TakePicture or
					// TakeGalleryPicture.
					LoadAndValidatePicture ( );
				} else {
					Debug.Log ( "Picture error, result is successfull but no image was provided! (" + result.code + ")" );
					ShowNoValidPicMessage ( );
				}
			} else {
				Debug.Log ( "Picture was not picked!" );
				// A cancelled or failed pick goes back to the chooser; TakePicture and
				// TakeGalleryPicture are both allowed there.
				ChooseSource ( );
			}
		}

		//===============================================================================================
		//===============================================================================================

		void OnImagePickediOS( IOSImagePickResult result ) {
			// iOS version of the Android handler: same unsubscribe, validation and fallback steps
			// through the iOS camera plugin.
			ISN_Singleton <IOSCamera>.instance.OnImagePicked -= OnImagePickediOS;

			Debug.Log ( "OnImagePicked (iOS)" );
			if ( result.IsSucceeded ) {
				if ( result.image != null ) {
					track.backgroundTexture = result.image;
					LoadAndValidatePicture ( );
				} else {
					Debug.Log ( "Picture error, result is successfull but no image was provided!" );
					ShowNoValidPicMessage ( );
				}
			} else {
				Debug.Log ( "Picture was not picked! Error message is " + result.error );
				ChooseSource ();
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void ShowNoValidPicMessage () {
			// Builds a confirmation popup from localization keys, localizes it before showing, and
			// returns to ChooseSource on close. This is allowed from LoadAndValidatePicture,
			// TakePicture and TakeGalleryPicture.
			PopupData pd = new PopupData ();
			pd.Id = "NoValidPicMsg";
			pd.ConfirmationType = PopupType.Confirmation;
			pd.PanelType = PanelType.Normal;
			pd.Title = "ui_novalidpic_title";
			pd.Description = "ui_novalidpic_desc";
			pd.confirmButtonText = "ui_ok_btn";
			PopupService.Instance.LocalizePopupData( pd );
			PopupService.Instance.ShowPopupInstant ( pd, p => {
				ChooseSource ();
			} );
		}

		//===============================================================================================
		//===============================================================================================

		private void UpdateStateTakePicture () {
		}

		//===============================================================================================
		//===============================================================================================

		public void ChooseSourceBack () {
			// Leaves the builder: back to Idle, clears the cache's isBuildingTrack flag, shows
			// Options and TrackSelect again with a 0.5 s delay and goes to the main menu.
			if ( CurrentState == State.ChooseSource ) {
				CurrentState = State.Idle;

				mCurrentPanel.HidePanel ( );
				mCurrentPanel = null;

				RaceAnywhere.Instance.cache.isBuildingTrack = false;

				UIPanel panel = RaceAnywhere.Instance.UI.GetPanel ( "Options", false, false );
				panel.SetDelay ( 0.5f );
				panel.ShowPanel ( "Options" );

				UITrackSelectionPanel trackSelectPanel = RaceAnywhere.Instance.UI.GetPanel ( "TrackSelect" ) as UITrackSelectionPanel;
				trackSelectPanel.DeselectAllButtons ();
				trackSelectPanel.SetDelay ( 0.5f );
				trackSelectPanel.ShowPanel ( "TrackSelect" );

				RaceAnywhere.Instance.GotoMainMenu ();
			} else {
				Debug.LogError ( "Can not Idle when not ChooseSource!" );
			}
		}
		
		//===============================================================================================
		//===============================================================================================
		
		private void LoadAndValidatePicture () {
			// Checks run in order: minimum size, then aspect ratio, then downscaling. A failure
			// shows the popup and leaves the state at LoadAndValidatePicture until the popup
			// closes.
			Debug.Log ( "TrackBuilderBehaviour.LoadAndValidatePicture" );
			if ( CurrentState == State.TakePicture || CurrentState == State.TakeGalleryPicture ) {
				CurrentState = State.LoadAndValidatePicture;

				// Width and height are checked separately; a 300x400 photo fails on width alone.
				if ( track.backgroundTexture.width < sourceImageMinWidth || track.backgroundTexture.height < sourceImageMinHeight ) {
					Debug.Log ( String.Format ( "Source Image too small ( {0} * {1} )", track.backgroundTexture.width, track.backgroundTexture.height ) );
					ShowNoValidPicMessage ();
				} else {
					Debug.Log ( String.Format ( "Source image size is {0} * {1}", track.backgroundTexture.width, track.backgroundTexture.height ) );

					// For example 3000x2000 gives 1.5, which lies inside the allowed range.
					float ar = (float)track.backgroundTexture.width / (float)track.backgroundTexture.height;

					if ( ar < sourceImageMinAspectRatio || ar > sourceImageMaxAspectRatio ) {
						Debug.Log ( "Source Image too height or wide" );
						ShowNoValidPicMessage ();
					} else {
						// The ratio is passed on so both clamps keep the photo's proportions.
						CheckTextureMaxSizeAndNonPowerOfTwo ( ar );
						Debug.Log ( String.Format ( "Image validation complete, size is {0}x{1}", track.backgroundTexture.width, track.backgroundTexture.height ) );
						Debug.Log ( String.Format ( "NPOT Support: {0}", SystemInfo.npotSupport ) );

						// Assigned after resizing so the RawImage and FitRawImageToTexture both
						// use the final size.
						_background.texture = track.backgroundTexture;
						_background.enabled = true;
						FitRawImageToTexture ();

						// Only when blur handling is on: quality goes to Low and blur is bypassed
						// while drawing. ChooseSource or OnSelSurfaceContinue restores them.
						if ( wasBlurred ) {
							RaceAnywhere.runtimeQuality = RaceAnywhere.RuntimeQuality.Low;
							blur.bypass = true;
						}

						// StartDrawing accepts LoadAndValidatePicture, which is still the current
						// state here.
						if ( startDrawingAfterLoad ) {
							StartDrawing ();
						} else {
							CurrentState = State.LoadAndValidatePictureComplete;
						}
					}
				}
			} else {
				Debug.LogError ( "Can not LoadPicture when not TakePicture/TakeGalleryPicture!" );
			}
		}
		
		//===============================================================================================
		//===============================================================================================

		private void CheckTextureMaxSizeAndNonPowerOfTwo( float tar ){
			// Resizes when the photo is too big or the platform needs power-of-two sizes. For
			// 3000x2000 with ratio 1.5: width 2048, height round(2048 / 1.5) = 1365. Power-of-two
			// snapping then gives 2048x1024, which changes the ratio.
			if ( track.backgroundTexture.width > sourceImageMaxWidth
			|| track.backgroundTexture.height > sourceImageMaxHeight
			|| RaceAnywhere.Instance.RequirePowerOfTwoTextures ) {
				int width = track.backgroundTexture.width;
				int height = track.backgroundTexture.height;

				if ( width > sourceImageMaxWidth ) {
					width = sourceImageMaxWidth;
					height = Mathf.RoundToInt ( (float)sourceImageMaxWidth / tar );
				}

				// Checked after the width clamp so a tall photo is clamped too: 1500x2000 with
				// ratio 0.75 becomes round(1536 * 0.75) = 1152 wide by 1536 high.
				if ( height > sourceImageMaxHeight ) {
					width = Mathf.RoundToInt ( (float)sourceImageMaxHeight * tar );
					height = sourceImageMaxHeight;
				}

				// Snaps to the nearest power of two, capped by the limits from Init, so a height
				// of 1365 becomes 1024.
				if ( RaceAnywhere.Instance.RequirePowerOfTwoTextures ) {
					width = Mathf.Min ( sourceImageMaxPowerOfTwoWidth, Mathf.ClosestPowerOfTwo ( width ) );
					height = Mathf.Min ( sourceImageMaxPowerOfTwoHeight, Mathf.ClosestPowerOfTwo ( height ) );
				}

				// Scaling only happens when a dimension actually changed.
				if ( width != track.backgroundTexture.width || height != track.backgroundTexture.height ) {
					TextureUtils.Scale ( track.backgroundTexture, width, height, true );
				}
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void FitRawImageToTexture () {
			// Letterboxes the photo inside the canvas. With a 1920x1080 canvas and ratio 1.5, the
			// photo is 1620x1080 with xOffset 150. A 54 pixel border (0.05 * 1080) then gives a
			// drawing rect of (204, 54, 1512, 972).
			float texAr = (float)track.backgroundTexture.width / (float)track.backgroundTexture.height;
			float canvasAr = _rawImageCanvas.sizeDelta.x / _rawImageCanvas.sizeDelta.y;

			// Exact float match; otherwise the wider side decides whether width or height fills
			// the canvas.
			if ( texAr.Equals ( canvasAr ) ) {
				_background.rectTransform.sizeDelta = _rawImageCanvas.sizeDelta;
			} else if ( texAr > canvasAr ) {
				_background.rectTransform.sizeDelta = new Vector2 ( _rawImageCanvas.sizeDelta.x, _rawImageCanvas.sizeDelta.x / texAr );
			} else {
				_background.rectTransform.sizeDelta = new Vector2 ( _rawImageCanvas.sizeDelta.y * texAr, _rawImageCanvas.sizeDelta.y );
			}

			float xOffset = ( _rawImageCanvas.sizeDelta.x - _background.rectTransform.sizeDelta.x ) / 2;
			float yOffset = ( _rawImageCanvas.sizeDelta.y - _background.rectTransform.sizeDelta.y ) / 2;
			float borderSize = drawProperties.drawingRectBorder * Screen.height;

			mRawTextureRect = new Rect ( xOffset, yOffset, _background.rectTransform.sizeDelta.x, _background.rectTransform.sizeDelta.y );
			mDrawingRect = new Rect ( xOffset + borderSize, yOffset + borderSize,
				_background.rectTransform.sizeDelta.x - 2 * borderSize, _background.rectTransform.sizeDelta.y - 2 * borderSize );
		}

		//===============================================================================================
		//===============================================================================================

		public void StartDrawing () {
			// Accepts a fresh picture or a redraw after error or completion. It clears old points,
			// resets the shape and shows the drawing panel. CurrentState becomes StartDrawing only
			// in the show callback, so Run ignores input until the panel is up.
			if ( CurrentState == State.LoadAndValidatePicture || CurrentState == State.DrawError || CurrentState == State.DrawingCompleted || CurrentState == State.LoadAndValidatePictureComplete ) {
				RemoveAllRecordedPointVisualizations ();

				PrepareMegaShape ();

				mCurrentPanel = RaceAnywhere.Instance.UI.GetPanel ( "TrackBuilderDrawing" );
				mCurrentPanel.ShowPanel ( true, () => {
					mCurrentPanel.GetComponent <Animator> ().Play ( "StartDrawing" );
					CurrentState = State.StartDrawing;
				} );
			} else {
				Debug.LogError ( "Can not StartDrawing when not LoadPicture/DrawError/DrawingCompleted!" );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void RemoveAllRecordedPointVisualizations () {
			// Destroys every point visual and capsule object, then empties all three lists,
			// including the recorded points.
			foreach ( var viz in track.recordedPointsViz ) {
				RaceAnywhere.Destroy ( viz );
			}
			foreach ( var capsule in track.recordedCapsules ) {
				RaceAnywhere.Destroy ( capsule.gameObject );
			}

			track.recordedPointsViz.Clear ();
			track.recordedPoints.Clear ();
			track.recordedCapsules.Clear ();
		}

		//===============================================================================================
		//===============================================================================================

		private void PrepareMegaShape () {
			// Instances are created once and reused by later redraws.
			if ( track.megaShape == null ) {
				track.megaShape = Instantiate ( track.megaShapePrefab, Vector3.zero, Quaternion.identity ) as MegaShape;
			}

			if ( track.megaCross == null ) {
				track.megaCross = Instantiate ( track.megaCrossPrefab, Vector3.zero, Quaternion.identity ) as MegaShape;
			}

			if ( track.megaLoft == null ) {
				// Places the loft at the bottom-left corner of the camera view in world units;
				// with orthographicSize 5 at 1920x1080 this is (-8.889, -5, 0).
				Vector3 pos = new Vector3 (
					-_trackBuilderCam.orthographicSize * Screen.width / Screen.height,
					-_trackBuilderCam.orthographicSize,
					0
				);
				track.megaLoft = Instantiate ( track.megaLoftPrefab, pos, Quaternion.Euler ( -90, 0, 0 ) ) as MegaShapeLoft;
			}

			// Rewired on every prepare so the loft always sweeps the current path with the current
			// cross section.
			track.megaLoft.Layers [0].layerPath = track.megaShape;
			track.megaLoft.Layers [0].layerSection = track.megaCross;

			ClearAndDisableMegashape ();
		}

		//===============================================================================================
		//===============================================================================================

		private void ClearAndDisableMegashape () {
			// Restarts the blueprint drawing animation, empties the first spline if it has knots,
			// and hides the path and loft until UpdateMegaShape shows them again.
			track.megaLoft.GetComponent <Animator> ().Play ( "TrackBuilderBlueprintDrawing" );
			
			if ( 0 < track.megaShape.splines[0].knots.Count ) {
				track.megaShape.splines[0].knots.Clear ();
				track.megaShape.ResetMesh ();
			}

			track.megaShape.gameObject.SetActive ( false );
			track.megaLoft.gameObject.SetActive ( false );
		}

		//===============================================================================================
		//===============================================================================================

		private void Drawing () {
			// Resets pointer tracking and the closed flag for a new stroke.
			if ( CurrentState == State.StartDrawing ) {
				CurrentState = State.Drawing;
				
				mCurrentPanel.GetComponent <Animator> ().Play ( "Drawing" );

				mlastUsedNormalizedMousePos = Vector2.zero;
				mCurrentNormalizedMousePos = Vector2.zero;

				mlastUsedMousePosHeightNormalized = Vector2.zero;
				mCurrentMousePosHeightNormalized = Vector2.zero;

				mTrackClosed = false;
			} else {
				Debug.LogError ( "Can not Drawing when not StartDrawing!" );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void UpdateDrawing () {
			// While the button is held and the loop is open, pointer samples are processed. On
			// release, fewer than three points or an open loop ends in DrawError. Once
			// DrawingComplete changes the state, Run stops calling this.
			bool hasMoved = false;
			if ( Input.GetMouseButton ( 0 ) && !mTrackClosed ) {
				UpdateMousePosition ( ref hasMoved );
			} else if ( Input.GetMouseButtonUp ( 0 ) ) {
				if ( track.recordedPoints.Count < 3 ) {
					Debug.Log ( "Not enough points to construct track!" );
					DrawingError ( );
				} else if ( !mTrackClosed ) {
					Debug.Log ( "Track not closed!" );
					DrawingError ( );
				}
			}

			// The mesh is rebuilt only in frames where the pointer moved at least
			// moveUpdateDistance; otherwise the shape's late update is turned off.
			if ( track.megaShape != null && hasMoved ) {
				UpdateMegaShape ( );
			} else {
				track.megaShape.dolateupdate = false;
			}
		}
		
		//===============================================================================================
		//===============================================================================================

		private void UpdateMousePosition ( ref bool moved ) {
			// Clamps the pointer to the drawing rect, then, once a point exists, pulls it back to
			// any capsule hit. It turns the result into both normalized forms and decides whether
			// a point is added.
			bool addCurrentPosition = false;
			float rayHitDist = -1f;

			Vector3 clampedMousePos = Input.mousePosition;
			clampedMousePos.x = Mathf.Clamp ( clampedMousePos.x, mDrawingRect.xMin, mDrawingRect.xMax );
			clampedMousePos.y = Mathf.Clamp ( clampedMousePos.y, mDrawingRect.yMin, mDrawingRect.yMax );

			// The ray starts at the last point, so it needs at least one point.
			if ( track.recordedPoints.Count >= 1 ) {
				rayHitDist = TestRayAndClampMouse ( ref clampedMousePos );
			}

			// At 1920x1080, clamped pixel (480, 540) gives normalized (0.25, 0.5) and
			// height-normalized (0.444, 0.5).
			mCurrentNormalizedMousePos = new Vector3 ( clampedMousePos.x / Screen.width,
				clampedMousePos.y / Screen.height );
			mCurrentMousePosHeightNormalized = new Vector3 ( clampedMousePos.x / Screen.height,
				clampedMousePos.y / Screen.height );

			if ( track.recordedPoints.Count > 0 ) {
				CheckScreenDistancesForNextPoint ( ref moved, ref addCurrentPosition, rayHitDist, ref clampedMousePos );
			} else {
				// The first sample always becomes the start point.
				addCurrentPosition = true;
			}

			if ( addCurrentPosition ) {
				clampedMousePos = AddTrackPoints ( clampedMousePos );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void CheckScreenDistancesForNextPoint ( ref bool moved, ref bool addCurrentPosition, float rayHitDist, ref Vector3 clampedMousePos ) {
			// The start point is stored normalized, so its x is scaled by Screen.width /
			// Screen.height: (0.5, 0.5) on 1920x1080 becomes (0.889, 0.5) for comparison.
			Vector3 startPointHeightNormalized = new Vector3 (
				track.recordedPoints [0].x * Screen.width / Screen.height,
				track.recordedPoints [0].y,
				0 );
			
			// Measured from the last placed point, not from the previous frame's pointer.
			float distToLast = Vector3.Distance ( mCurrentMousePosHeightNormalized, mlastUsedMousePosHeightNormalized );
			float distToFirst = Vector3.Distance ( mCurrentMousePosHeightNormalized, startPointHeightNormalized );
			
			if ( distToLast >= drawProperties.moveUpdateDistance ) {
				moved = true;
			}

			// Closing needs all three: the pointer is within closeDistance of the start, at least
			// three points exist, and the last step is shorter than 1.05 * minDistance (0.0525 by
			// default). The pointer position itself is not added; the closed spline joins the last
			// point back to the start.
			if ( distToFirst < drawProperties.closeDistance && track.recordedPoints.Count >= 3
				&& distToLast < drawProperties.minDistance * factorLongMinDist ) {
				mTrackClosed = true;

				moved = true;
				addCurrentPosition = false;

				DrawingComplete ();
			}
			// RAY TEST cancels with minDistance buffer test
			else if ( distToLast > drawProperties.minDistance ) {
				// The second point needs neither the ray test nor the angle test.
				if ( track.recordedPoints.Count <= 1 ) {
					addCurrentPosition = true;
				} else if ( rayHitDist < 0 || rayHitDist / CamToWorldScale / Screen.height > drawProperties.minDistance * factorLongerThanLongMinDist ) {
					// The last two points are turned back into pixels so the angle is measured in
					// screen space.
					Vector3 p0 = track.recordedPoints [track.recordedPoints.Count - 2];
					p0.x = p0.x * Screen.width;
					p0.y = p0.y * Screen.height;

					Vector3 p1 = track.recordedPoints [track.recordedPoints.Count - 1];
					p1.x = p1.x * Screen.width;
					p1.y = p1.y * Screen.height;

					Vector3 normal0 = Vector3.Normalize ( p1 - p0 );
					Vector3 normal1 = Vector3.Normalize ( clampedMousePos - p1 );

					// Reversing direction gives a dot of -1 and is rejected; a right-angle turn
					// gives 0 and is accepted.
					if ( Vector3.Dot ( normal0, normal1 ) > drawProperties.minAngle ) {
						addCurrentPosition = true;
					}
				}
			}
		}

		//===============================================================================================
		//===============================================================================================

		private Vector3 AddTrackPoints ( Vector3 clampedMousePos ) {
			// Adds at most one point per frame. A longer step is cut to exactly minDistance along
			// the pointer direction, so a fast stroke catches up over later frames.
			if ( track.recordedPoints.Count == 0 ) {
				PlacePointVisual ( clampedMousePos, mCurrentNormalizedMousePos, mCurrentMousePosHeightNormalized );
			} else {
				float dist = Vector3.Distance ( mCurrentMousePosHeightNormalized, mlastUsedMousePosHeightNormalized );

				// For example, last (0.5, 0.5) and pointer (0.6, 0.5) are 0.1 apart, more than
				// 0.0525, so the new point is (0.55, 0.5) in height-normalized units.
				if ( dist > drawProperties.minDistance * factorLongMinDist ) {
					Vector3 newScreenPosition = mlastUsedMousePosHeightNormalized +
						Vector3.Normalize ( mCurrentMousePosHeightNormalized - mlastUsedMousePosHeightNormalized ) *
						drawProperties.minDistance;

					// Height-normalized times Screen.height gives pixels: 0.55 * 1080 = 594.
					// Dividing by Screen.width then gives normalized x 0.309 on a 1920 pixel wide
					// screen.
					Vector3 newPixelPosition = newScreenPosition * Screen.height;

					Vector3 newNormalizedScreenPosition = new Vector3 (
						newPixelPosition.x / Screen.width,
						newPixelPosition.y / Screen.height,
						0f );

					// The live pointer fields move to the placed point so the preview and blend in
					// UpdateMegaShape use it.
					mCurrentNormalizedMousePos = newNormalizedScreenPosition;
					mCurrentMousePosHeightNormalized = newScreenPosition;

					PlacePointVisual ( newPixelPosition, newNormalizedScreenPosition, newScreenPosition );
					// Must follow PlacePointVisual, because PlaceCapsule reads the last two
					// recorded points, including the one just added.
					PlaceCapsule ( newPixelPosition, newNormalizedScreenPosition, newScreenPosition );
				} else {
					PlacePointVisual (
						clampedMousePos,
						mCurrentNormalizedMousePos,
						mCurrentMousePosHeightNormalized
						);

					PlaceCapsule (
						clampedMousePos,
						mCurrentNormalizedMousePos,
						mCurrentMousePosHeightNormalized
						);
				}
			}
			return clampedMousePos;
		}

		//===============================================================================================
		//===============================================================================================

		private void UpdateMegaShape () {
			// The preview shows once the pointer has left the single start point, or once two
			// points exist; otherwise the shape stays hidden.
			if ( ( track.recordedPoints.Count == 1 && mCurrentNormalizedMousePos != track.recordedPoints[0] ) 
			|| ( 2 <= track.recordedPoints.Count ) ) {
				if ( !track.megaShape.gameObject.activeInHierarchy ) {
					track.megaShape.gameObject.SetActive ( true );
					track.megaLoft.gameObject.SetActive ( true );
				}

				track.megaShape.autosmooth = true;
				// Works on a copy so the live pointer appended for preview never enters
				// recordedPoints.
				List<Vector3> pathSource = new List<Vector3> ( track.recordedPoints );

				if ( !mTrackClosed ) {
					pathSource.Add ( mCurrentNormalizedMousePos );
				}
				// Size of the camera view in world units, for example 17.78 by 10 for
				// orthographicSize 5 at 16:9, used to map normalized points into the loft's space.
				var scrSize = new Vector2 ( 2 * _trackBuilderCam.orthographicSize * Screen.width / Screen.height, 2 * _trackBuilderCam.orthographicSize );
				Vector3[] pathVectors = Norvatia.Conversion.XYToXZ ( pathSource.ToArray ( ), scrSize );
				// The closed flag makes the spline wrap from the last knot to the first.
				track.megaShape.BuildSpline ( 0, pathVectors, mTrackClosed );

				SmoothTrack ( track.megaShape, mTrackClosed );

				if ( track.megaLoft != null ) {
					track.megaLoft.BuildMeshFromLayersNew ( );
				}

				if ( 2 <= track.recordedPoints.Count ) {
					float d = Vector3.Distance ( mCurrentMousePosHeightNormalized, mlastUsedMousePosHeightNormalized );
					// Share of minDistance the pointer has covered since the last point: 0.025
					// against 0.05 gives 0.5. A closed loop shows the full blend of 1.
					float blendNum = mTrackClosed ? 1.0f : Mathf.Clamp01 (d/drawProperties.minDistance);
					var viz = track.recordedPointsViz [track.recordedPointsViz.Count - 1];

					viz.GetComponent <Animator> ( ).SetFloat ( "RecordPointBlend", blendNum );
				}
			} else {
				track.megaShape.gameObject.SetActive ( false );
				track.megaLoft.gameObject.SetActive ( false );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void PlacePointVisual ( Vector3 screenPosition, Vector3 normalizedPosition, Vector3 heightNormalizedPosition ) {
			// Before a new visual is added, the previous newest one gets full blend.
			if ( 2 <= track.recordedPointsViz.Count ) {
				var viz = track.recordedPointsViz [track.recordedPointsViz.Count - 1];
				viz.GetComponent <Animator> ( ).SetFloat ( "RecordPointBlend", 1 );
			}

			// With the default of 3, once there are four or more visuals, the one at index Count -
			// 3 starts fading. That index is at least 1, so the start point never fades here.
			if ( drawProperties.numVisiblePoints + 1 <= track.recordedPointsViz.Count ) {				
				track.recordedPointsViz [track.recordedPointsViz.Count - drawProperties.numVisiblePoints].GetComponent <AlphaFadeOut> ( ).enabled = true;
			}
			
			GameObject go;
			if ( track.recordedPoints.Count == 0 ) {
				// Start point scale follows closeDistance: 0.2 * 1080 / 100 = 2.16.
				go = Instantiate ( track.startPointPrefab, screenPosition, Quaternion.identity ) as GameObject;
				go.transform.SetParent ( _recordedPointsParent, false );
				float scale = drawProperties.closeDistance * Screen.height / 100f;
				go.transform.localScale = new Vector3 ( scale, scale, scale );
			} else {
				go = Instantiate ( track.pointPrefab, screenPosition, Quaternion.identity ) as GameObject;
				go.transform.SetParent ( _recordedPointsParent, false );
				// Other points scale with screen height so their size stays the same relative to
				// the screen.
				float scale = Screen.height / 423f;
				go.transform.localScale = new Vector3 ( scale, scale, scale );
			}
			
			// Visual, point and last-used positions are updated together, which keeps the lists'
			// indices in step.
			track.recordedPointsViz.Add ( go );
			track.recordedPoints.Add ( normalizedPosition );
			mlastUsedNormalizedMousePos = normalizedPosition;
			mlastUsedMousePosHeightNormalized = heightNormalizedPosition;
		}

		//===============================================================================================
		//===============================================================================================

		private void PlaceCapsule ( Vector3 screenPosition, Vector3 normalizedPosition, Vector3 heightNormalizedPosition ) {
			// Adds a trigger capsule on layer 9 along the segment between the last two points, in
			// the points canvas's pixel space. The raycast in TestRayAndClampMouse hits these
			// capsules.
			var go = new GameObject ( "Capsule" );
			go.layer = 9;
			var trigger = go.AddComponent <CapsuleCollider> ( );
			track.recordedCapsules.Add ( trigger );
		
			go.transform.SetParent ( _recordedPointsParent, false );

			Vector3 p0 = track.recordedPoints [track.recordedPoints.Count - 2];
			p0.x = p0.x * Screen.width;
			p0.y = p0.y * Screen.height;

			Vector3 p1 = track.recordedPoints [track.recordedPoints.Count - 1];
			p1.x = p1.x * Screen.width;
			p1.y = p1.y * Screen.height;

			float length = ( p1 - p0 ).magnitude;

			Vector3 normal = Vector3.Normalize ( p1 - p0 );
			// The capsule's own axis is Y, so rotating by the segment angle plus 90 degrees lines
			// it up with the segment.
			float rotation = Mathf.Atan2 ( normal.y, normal.x );
			float ourThickness = 25f / 423f * Screen.height;

			go.transform.eulerAngles = new Vector3 ( 0, 0, rotation * Mathf.Rad2Deg + 90 );
			// A capsule's height includes its end caps, so length plus radius makes it reach half
			// a radius beyond each end point.
			trigger.radius = ourThickness;
			trigger.height = length + ourThickness;
			// Midpoint of the segment relative to the screen centre: a segment from (900, 500) to
			// (1000, 500) on 1920x1080 sits at (-10, -40).
			go.transform.localPosition = ( p0 + p1 ) * 0.5f - new Vector3 ( Screen.width/2.0f, Screen.height/2.0f, 0 );
		}

		//===============================================================================================
		//===============================================================================================

		private float TestRayAndClampMouse ( ref Vector3 mousePos ) {
			// Returns the world-space hit distance and moves mousePos to the hit, or returns -1
			// and leaves it unchanged. CheckScreenDistancesForNextPoint reads the result.
			Vector3 screenMiddle = new Vector3 ( Screen.width / 2f, Screen.height / 2f, 0 );

			Vector3 originP = track.recordedPoints [track.recordedPoints.Count - 1];
			originP.x = originP.x * Screen.width;
			originP.y = originP.y * Screen.height;            

			// Pixel offset from the screen centre times world units per pixel; this matches the
			// centre-based local positions of the capsules.
			Vector3 origin = ( originP - screenMiddle ) * CamToWorldScale;
			origin.z = mPointsCanvasPlaneDist;

			// The direction is taken in pixels and the ray length is scaled to world units. The
			// origin is placed at the points canvas plane distance, so the ray runs in the plane
			// of the capsules. When the ray hits a capsule, the cursor is pulled back to the hit
			// point, converted from world units to pixels around the screen centre, and stays in
			// the screen plane.
			Vector3 direction = Vector3.Normalize ( mousePos - originP );
			float distance = ( mousePos - originP ).magnitude * CamToWorldScale;

			Debug.DrawRay ( origin, direction * distance);
			RaycastHit hitInfo;
			// No layer mask is passed, so the default raycast layers are tested.
			if ( Physics.Raycast ( origin, direction, out hitInfo, distance ) ) {
				Debug.Log ( hitInfo.transform.name + " " + hitInfo.point );
				mousePos = hitInfo.point / CamToWorldScale + screenMiddle;
				mousePos.z = 0f;
				return hitInfo.distance;
			} else {
				return -1;
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void DrawingError () {
			// Only from Drawing: fades the point visuals and plays the fail animations on the loft
			// and panel. Redraw or Back then continues.
			if ( CurrentState == State.Drawing ) {
				CurrentState = State.DrawError;
				StopStartPointAnimationAndFadeOutLastPoints ();

				track.megaLoft.GetComponent <Animator> ().Play ( "TrackBuilderBlueprintFail" );
				mCurrentPanel.GetComponent <Animator> ().Play ( "DrawingError" );
			} else {
				Debug.LogError ( "Can not DrawError when not Drawing!" );
			}
		}
				
		//===============================================================================================
		//===============================================================================================

		private void DrawingComplete () {
			// Reached from CheckScreenDistancesForNextPoint when the loop closes; same fade as
			// DrawingError but with the success animations.
			if ( CurrentState == State.Drawing ) {
				CurrentState = State.DrawingCompleted;
				StopStartPointAnimationAndFadeOutLastPoints ();

				track.megaLoft.GetComponent <Animator> ().Play ( "TrackBuilderBlueprintSuccess" );
				mCurrentPanel.GetComponent <Animator> ().Play ( "DrawingComplete" );
			} else {
				Debug.LogError ( "Can not DrawingCompleted when not Drawing!" );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void StopStartPointAnimationAndFadeOutLastPoints () {
			// The start point holds and fades out. Then up to numVisiblePoints of the newest
			// visuals fade; index 0 is skipped since it was handled above, and negative indices on
			// short lists are skipped too.
			if ( 1 <= track.recordedPointsViz.Count ) {
				track.recordedPointsViz [0].GetComponent <Animator> ().CrossFade ( "Hold", 0.3f );
				track.recordedPointsViz [0].GetComponent <AlphaFadeOut> ().enabled = true;
			}

			for ( int i = 0; i < drawProperties.numVisiblePoints; i++ ) {
				int index = track.recordedPointsViz.Count - 1 - i;

				if ( index > 0 )
					track.recordedPointsViz [index].GetComponent <AlphaFadeOut> ().enabled = true;
			}
		}

		//===============================================================================================
		//===============================================================================================
		
		public void OnDrawingBack () {
			// Hides the drawing panel, then after 0.5 s clears the shape and returns to
			// ChooseSource; all three accepted states are also accepted by ChooseSource.
			if ( CurrentState == State.StartDrawing || CurrentState == State.DrawingCompleted || CurrentState == State.DrawError ) {
				mCurrentPanel.HidePanel ( );
				mCurrentPanel = null;

				StartCoroutine ( Co_WaitAndDrawingBack ( 0.5f ) );
			} else {
				Debug.LogError ( "Back not supported in this state " + CurrentState );
			}
		}

		/// <summary>
		/// The panel is already null, so a press during the wait cannot start drawing in Run.
		/// </summary>
		IEnumerator Co_WaitAndDrawingBack ( float delay ) {
			yield return new WaitForSeconds ( delay );
			
			ClearAndDisableMegashape ();
			ChooseSource ();
		}
		
		//===============================================================================================
		//===============================================================================================

		public void OnDrawingRedraw () {
			// Starts over on the same photo; StartDrawing clears the old points.
			if ( CurrentState == State.DrawingCompleted || CurrentState == State.DrawError ) {
				StartDrawing ();
			} else {
				Debug.LogError ( "Redraw not supported in this state " + CurrentState );
			}
		}

		//===============================================================================================
		//===============================================================================================

		public void OnDrawingContinue () {
			// Only a completed loop can become a track.
			if ( CurrentState == State.DrawingCompleted ) {
				CreateTrackAssets ();
			} else {
				Debug.LogError ( "Continue not supported in this state " + CurrentState );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void CreateTrackAssets () {
			// SelectSurface is handed over as the completion callback, so surface selection starts
			// only after the track data is saved.
			if ( CurrentState == State.DrawingCompleted ) {
				CurrentState = State.CreatingTrackAssets;
				StartCoroutine ( Co_CreateTrackAssetsAsync ( SelectSurface ) );
			} else {
				Debug.LogError ( "Can not CreatingTrackAssets when not DrawingCompleted!" );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private IEnumerator Co_CreateTrackAssetsAsync ( Action onFinished ) {
			// Hides the drawing panel, waits 0.5 s, builds the background thumbnail, renders the
			// path thumbnail, saves everything and then calls onFinished.
			mCurrentPanel.HidePanel ( );
			mCurrentPanel = null;

			/* let's wait some time to cleanup the UI drawings, showing start posiiton and so on before starting generating data */
			yield return new WaitForSeconds ( 0.5f );
			
			// Instantiate copies the texture, so scaling and cropping the thumbnail leaves the
			// full photo unchanged.
			track.backgroundTextureThumbnail = Instantiate ( track.backgroundTexture ) as Texture2D;
			TextureUtils.ScaleAndCrop ( track.backgroundTextureThumbnail, backgroundThumbnailWidth, backgroundThumbnailHeight, true );

			/* no coroutines/yield needed here, because all calcualtions in the prepare method should be finished within a single frame */
			PrepareRenderPathThumbnail ( );

			// The manual render and ReadPixels happen at the end of the frame, after the scene
			// changes from PrepareRenderPathThumbnail.
			yield return new WaitForEndOfFrame ( );
			RenderPathThumbnail ( );
			RestoreSceneAfterRenderPathThumbnail ( );

			// Runs after both thumbnails exist, because their ids and files are saved here.
			FillAndSaveTrackData ( );

			if ( onFinished != null ) {
				onFinished ( );
			}
			
			yield return null;
		}

		//===============================================================================================
		//===============================================================================================

		private void PrepareRenderPathThumbnail () {
			/* block the track builder cam for a while while rendering to tex */
			_trackBuilderCam.gameObject.SetActive ( false );

			/* create render cam target */
			float trackAspectRatio = (float)renderToDiskTexWidth / (float)renderToDiskTexHeight;

			/* calculate needed trackRectInscreenspace */
			Rect trackRect = new Rect ( track.recordedPoints[0].x * Screen.width, track.recordedPoints[0].y * Screen.height, 0, 0 );
			// Grows a rectangle from the first point's pixel position to the pixel bounds of all
			// points.
			for ( int i = 0; i < track.recordedPoints.Count; i++ ) {
				float x = ( track.recordedPoints [i].x * Screen.width );
				float y = ( track.recordedPoints [i].y * Screen.height );

				trackRect.xMin = Mathf.Min ( x, trackRect.xMin );
				trackRect.xMax = Mathf.Max ( x, trackRect.xMax );
				trackRect.yMin = Mathf.Min ( y, trackRect.yMin );
				trackRect.yMax = Mathf.Max ( y, trackRect.yMax );
			}

			/* add border */

			int borderX = Mathf.RoundToInt ( renderToDiskBorderPercent * trackRect.width );
			// 20 % of the track width or height is added on each side: a 500 pixel wide track gets
			// 100 pixels per side.
			int borderY = Mathf.RoundToInt ( renderToDiskBorderPercent * trackRect.height );

			Rect borderedTrackRect = new Rect ( trackRect.xMin - borderX, trackRect.yMin - borderY, trackRect.width + 2 * borderX, trackRect.height + 2 * borderY );
			
			/* wir brauchen den mittelpunkt relative zum mittelpunkt des bildschirms! */
			Vector2 posWorldSpace = Vector2.zero;
			posWorldSpace.x = borderedTrackRect.center.x - ( Screen.width / 2.0f );
			posWorldSpace.y = borderedTrackRect.center.y - ( Screen.height / 2.0f );
			// The offset from the screen centre becomes the render camera's world position.
			posWorldSpace *= CamToWorldScale;

			/* check if aspectratio has to be enlarged to fit thumbnail */
			float trackRectRatio = borderedTrackRect.width / borderedTrackRect.height;
			float trackScaleFactor = 1.0f;

			// If the bordered rect is wider than 1.28, its height is grown to width / 1.28. For
			// example 600x300 gives 468.75, and on a 1080 pixel tall screen a factor of 0.434.
			// Otherwise the bordered height is used; an exact match keeps factor 1.
			if ( trackRectRatio  > trackAspectRatio ) {
				float newWidth = borderedTrackRect.width;
				float newHeight = newWidth / trackAspectRatio;
				
				trackScaleFactor = newHeight / Screen.height;
			} else if ( trackRectRatio < trackAspectRatio ) {
				float newHeight = borderedTrackRect.height;

				trackScaleFactor = newHeight / Screen.height;
			}

			_renderToTexCam.transform.localPosition = new Vector3 (
				posWorldSpace.x,
				posWorldSpace.y,
				0
			);

			// Scaling the default size by the factor makes the camera's vertical view match the
			// chosen height.
			_renderToTexCam.orthographicSize = mCamDefaultSize * trackScaleFactor;

			/* prepare mega loft */
			mRenderToTexMegaLoft = ( Instantiate ( track.megaLoft.gameObject ) as GameObject ).GetComponent <MegaShapeLoft> ();
			// The copy is moved to layer 10 and its loft component disabled; only the copy gets
			// the thumbnail width and material.
			mRenderToTexMegaLoft.gameObject.layer = 10;
			mRenderToTexMegaLoft.enabled = false;

			// The line width scales with the zoom so it looks the same in every thumbnail: 0.434 *
			// 3 * 1.1 = 1.43.
			float sizeInWorldSpace = trackScaleFactor * 3f * renderToDiskTrackThickness;
			
			mRenderToTexMegaCross = ( Instantiate ( track.megaCross.gameObject ) as GameObject ).GetComponent <MegaShape> ();
			// The first two knots of the copied cross section become a flat span of plus or minus
			// sizeInWorldSpace.
			mRenderToTexMegaCross.splines [0].knots [0].p = new Vector3 ( -sizeInWorldSpace, 0, 0 );
			mRenderToTexMegaCross.splines [0].knots [1].p = new Vector3 ( +sizeInWorldSpace, 0, 0 );
			mRenderToTexMegaLoft.Layers [0].layerSection = mRenderToTexMegaCross;

			mRenderToTexMegaLoft.Layers [0].material = track.snapshotMaterial;
		}
		
		//===============================================================================================
		//===============================================================================================

		private void RenderPathThumbnail () {
			/* camera render */
			RenderTexture tempRenderTexture = new RenderTexture ( renderToDiskTexWidth, renderToDiskTexHeight, 24 );

			// Renders once into a temporary 512x400 render texture with a 24-bit depth buffer,
			// then copies the pixels into pathThumbnail through RenderTexture.active.
			_renderToTexCam.targetTexture = tempRenderTexture;
			track.pathThumbnail = new Texture2D ( renderToDiskTexWidth, renderToDiskTexHeight, TextureFormat.ARGB32, false );
			_renderToTexCam.Render ( );
			RenderTexture.active = tempRenderTexture;
			track.pathThumbnail.ReadPixels ( new Rect ( 0, 0, renderToDiskTexWidth, renderToDiskTexHeight ), 0, 0 );

			// Both targets are cleared so later rendering is not sent to the temporary texture.
			_renderToTexCam.targetTexture = null;
			RenderTexture.active = null;

			/* Debug update because of fucked up background alpha */
			if ( 0 < track.pathThumbnail.GetPixel ( 0, 0 ).a ) {
				// Pixel (0, 0) is taken as background. If it has any alpha, the render texture,
				// thumbnail, camera and culled objects are reported, and then the helper below
				// runs.
				Happy.Feedback_.Feedback.Error("TrackPreview", "Track Thumbnail Background is not transparent!");
				Happy.Feedback_.Feedback.Error("TrackPreview", "RenderTexture: \n" + DebugOutput.IndentAllLines(DebugOutput.Describe(tempRenderTexture)));
				Happy.Feedback_.Feedback.Error("TrackPreview", "Thumbnail: \n" + DebugOutput.IndentAllLines(DebugOutput.Describe(track.pathThumbnail)));
				Happy.Feedback_.Feedback.Error("TrackPreview", "Camera: \n" + DebugOutput.IndentAllLines(DebugOutput.Describe(_renderToTexCam)));
				Happy.Feedback_.Feedback.Error("TrackPreview", "Rendered Objects: " + DebugOutput.DescribeScene(_renderToTexCam.cullingMask) + "\n");
				FixFuckedUpTexture ( track.pathThumbnail );
			}

			// The temporary render texture is destroyed once its pixels are copied.
			Destroy ( tempRenderTexture );
		}

		//===============================================================================================
		//===============================================================================================

		private void FixFuckedUpTexture ( Texture2D tex ) {
			// Sets alpha to 0 on every pixel that is pure black and leaves all other pixels
			// unchanged.
			Color32[] pixs = tex.GetPixels32 ();
			for ( int i = 0; i < pixs.Length; i++ ) {
				if ( pixs[i].r == 0 && pixs[i].g == 0 && pixs[i].b == 0 ) {
					pixs[i].a = 0;
				}
			}
			tex.SetPixels32 ( pixs );
		}
		
		//===============================================================================================
		//===============================================================================================

		private void RestoreSceneAfterRenderPathThumbnail () {
			// Resets the render camera to the builder camera's cached zoom and position and
			// destroys both temporary copies.
			_renderToTexCam.orthographicSize = mCamDefaultSize;
			_renderToTexCam.transform.localPosition = mCamDefaultPos;
			Destroy( mRenderToTexMegaLoft.gameObject );
			mRenderToTexMegaLoft = null;
			Destroy ( mRenderToTexMegaCross.gameObject );
			mRenderToTexMegaCross = null;
		}

		//===============================================================================================
		//===============================================================================================

		private void FillAndSaveTrackData () {
			// Builds a fresh TrackData with random ids for the track and its three images. The
			// name is empty and the surface is None until the player picks one.
			track.data = new TrackData ( );

			track.data.id = SYNEVOIdProvider.GetRandomIdFor ( track.data );
			track.data.name = String.Empty;
			track.data.thumbImageId = SYNEVOIdProvider.GetRandomIdFor ( track.backgroundTextureThumbnail );
			track.data.thumbPathId = SYNEVOIdProvider.GetRandomIdFor ( track.pathThumbnail );
			track.data.imageId = SYNEVOIdProvider.GetRandomIdFor ( track.backgroundTexture );
			
			track.data.type = SurfaceType.None;
			// Next with these bounds excludes int.MaxValue, since the upper bound is exclusive.
			track.data.seed = track.random.Next ( int.MinValue, int.MaxValue );
			track.data.points = ConvertRecordedPoints ( );

			// Saves the track, makes it the selected track, stores it in the cache, then writes
			// the photo and both thumbnails under its ids.
			RaceAnywhere.Instance.trackController.SaveTrack ( track.data );
			RaceAnywhere.Instance.SetSelectedTrackId ( track.data.id );
			RaceAnywhere.Instance.cache.buildingTrackData = track.data;
			RaceAnywhere.Instance.trackController.SaveTrackImage ( track.data, track.backgroundTexture );
			RaceAnywhere.Instance.trackController.SaveImageThumbnail ( track.data, track.backgroundTextureThumbnail );
			RaceAnywhere.Instance.trackController.SavePathThumbnail ( track.data, track.pathThumbnail );
		}

		//===============================================================================================
		//===============================================================================================

		private Vector2[] ConvertRecordedPoints () {
			// Turns each point into height-normalized units relative to the photo's bottom-left
			// corner. At 1920x1080 with mRawTextureRect.xMin 150, point (0.5, 0.5) becomes (0.889,
			// 0.5) - (0.139, 0) = (0.75, 0.5).
			Vector2[] points = Norvatia.Conversion.GetVector2ArrayFrom ( track.recordedPoints.ToArray ( ) );

			Vector2 offset = new Vector2 ( mRawTextureRect.xMin, mRawTextureRect.yMin );
			offset /= Screen.height;

			for ( int i = 0; i < points.Length; i++ ) {
				points [i].x = points [i].x * Screen.width / Screen.height;
				points [i].Set ( points [i].x, points [i].y );
				points [i] -= offset;
			}

			return points;
		}

		//===============================================================================================
		//===============================================================================================

		private void SelectSurface () {
			// Called by Co_CreateTrackAssetsAsync when it finishes. It resets the surface to None
			// everywhere, opens the track type panel with its continue trigger cleared, and passes
			// "TrackType" to SetPornCamState.
			if ( CurrentState == State.CreatingTrackAssets ) {
				RaceAnywhere.Instance.SetSelectedSurfaceType ( SurfaceType.None );
				BackgroundSelectorController.Instance.onBackgroundChange ( SurfaceType.None );
				
				mCurrentPanel = RaceAnywhere.Instance.UI.GetPanel ( "TrackBuilderTrackType", true, true );
				( mCurrentPanel as UIPanel_TrackBuilderTrackType)._continueButtonAnimator.ResetTrigger ( "ToggleNextBtn");
				mCurrentPanel.SetPornCamState ( "TrackType" );
				CurrentState = State.SelectSurface;
			} else {
				Debug.LogError ( "Can not SelectSurface when not CreatingTrackAssets!" );
			}
		}

		//===============================================================================================
		//===============================================================================================

		public void OnSelSurfaceBack () {
			// Hides the surface panel and goes back to the completed drawing after 0.75 s.
			if ( CurrentState == State.SelectSurface || CurrentState == State.SurfaceSelected ) {
				mCurrentPanel.HidePanel ( );
				( mCurrentPanel as UIPanel_TrackBuilderTrackType )._continueButtonAnimator.ResetTrigger ( "ToggleNextBtn" );
				StartCoroutine ( Co_WaitAndSelSurfaceBack ( 0.75f ) );
			} else {
				Debug.LogError ( "Continue not supported in this state " + CurrentState );
			}
		}

		//===============================================================================================
		//===============================================================================================

		IEnumerator Co_WaitAndSelSurfaceBack ( float delay ) {
			// Deletes the track saved by FillAndSaveTrackData, so Continue creates a new one with
			// fresh ids. Then it restores the drawing screen with the visuals hidden at once.
			yield return new WaitForSeconds ( delay );
			
			track.data.type = SurfaceType.None;
			RaceAnywhere.Instance.SetSelectedSurfaceType ( SurfaceType.None );
			BackgroundSelectorController.Instance.onBackgroundChange ( SurfaceType.None );

			RaceAnywhere.Instance.trackController.DeleteTrack ( track.data.id );
			
			_trackBuilderCam.gameObject.SetActive ( true );
			// Index 0 exists here because a completed loop has at least three points.
			track.recordedPointsViz [0].GetComponent <Animator> ().Play ( "Hold" );
			
			for ( int i = 0; i < track.recordedPointsViz.Count; i++ ) {
				track.recordedPointsViz [i].GetComponent <AlphaFadeOut> ().FadeOutImmediately ();
			}

			mCurrentPanel = RaceAnywhere.Instance.UI.GetPanel ( "TrackBuilderDrawing" );
			mCurrentPanel.ShowPanel ( true, () => {
				mCurrentPanel.GetComponent <Animator> ().Play ( "DrawingComplete" );
				// Set inside the show callback, so Redraw, Back and Continue work again once the
				// panel is up.
				CurrentState = State.DrawingCompleted;
			} );
		}

		//===============================================================================================
		//===============================================================================================

		public void OnSelSurfaceContinue () {
			// Only after a surface is picked: restores quality and blur if they were changed,
			// marks this track as selected and leaves after 1 s.
			if ( CurrentState == State.SurfaceSelected ) {
				if ( wasBlurred ) {
					RaceAnywhere.runtimeQuality = RaceAnywhere.RuntimeQuality.Default;
					blur.bypass = false;
				}

				RaceAnywhere.Instance.SetSelectedTrackId ( track.data.id );
				RaceAnywhere.Instance.cache.buildingTrackData = track.data;			

				// The string "TrackTypeToSide" is passed to SetPornCamState before the panel
				// hides.
				mCurrentPanel.SetPornCamState ( "TrackTypeToSide" );
				mCurrentPanel.HidePanel ( );
				( mCurrentPanel as UIPanel_TrackBuilderTrackType )._continueButtonAnimator.ResetTrigger ( "ToggleNextBtn" );
				StartCoroutine ( Co_WaitAndSelSurfaceContinue ( 1f ) );
			} else {
				Debug.LogError ( "Continue not supported in this state " + CurrentState );
			}
		}

		//===============================================================================================
		//===============================================================================================

		IEnumerator Co_WaitAndSelSurfaceContinue ( float delay ) {
			yield return new WaitForSeconds ( delay );
			
			// Saved a second time so the chosen surface type is stored; then car selection and
			// Options are shown.
			RaceAnywhere.Instance.trackController.SaveTrack ( track.data );

			UIPanel carSelect = RaceAnywhere.Instance.UI.GetPanel ( "CarSelect" );
			carSelect.ShowPanel ( "CarSelect" );
			UIPanel options = RaceAnywhere.Instance.UI.GetPanel ( "Options", false, false );
			options.ShowPanel ( "Options" );
		}

		//===============================================================================================
		//===============================================================================================

		public void OnSelSurface ( SurfaceType surfaceType ) {
			// None is ignored. Any other type moves to SurfaceSelected, plays the panel animation
			// named after the enum member, enables continue and stores the type in the track and
			// the background selector.
			if ( CurrentState == State.SelectSurface || CurrentState == State.SurfaceSelected ) {
				if ( surfaceType != SurfaceType.None ) {
					CurrentState = State.SurfaceSelected;
					
					mCurrentPanel.GetComponent <Animator> ().Play ( surfaceType.ToString ( ) );
					( mCurrentPanel as UIPanel_TrackBuilderTrackType )._continueButtonAnimator.SetTrigger ( "ToggleNextBtn" );

					track.data.type = surfaceType;
					RaceAnywhere.Instance.SetSelectedSurfaceType ( surfaceType );
					BackgroundSelectorController.Instance.onBackgroundChange ( surfaceType );
					
					Debug.Log ( String.Format ( "Set {0} as surface type.", track.data.type ) );
				}
			} else {
				Debug.LogError ( "Continue not supported in this state " + CurrentState );
			}
		}

		//===============================================================================================
		//===============================================================================================

		// FIX holes in track. Problem with megashape :(((((
		public static void SmoothTrack ( MegaShape trackShape, bool fixHandles = true ) {
			// Sets smoothness 0.9 and recomputes the curve. With fixHandles, the first spline's
			// handles are adjusted with 0.3; UpdateMegaShape passes mTrackClosed, so this only
			// happens once the loop is closed.
			trackShape.smoothness = 0.9f;
			trackShape.AutoCurve ();
			if ( fixHandles ) {
				MegaUtility.FixHandles ( trackShape.splines [0], 0.3f );
			}
		}

		//===============================================================================================
		//===============================================================================================

		private void Start () {
			// Init runs once when the component starts.
			Init ( );
		}

		//===============================================================================================
		//===============================================================================================
				
		private void Update () {
			// Drives the state machine once per frame.
			Run ( Time.deltaTime );
		}
		
		//===============================================================================================
		//===============================================================================================

		public void DestroyBackgroundTexture () {
			// Skips a missing texture; otherwise destroys it and asks RaceAnywhere to clean up
			// assets.
			if ( track.backgroundTexture != null ) {
				Destroy ( track.backgroundTexture );
				RaceAnywhere.CleanupAssets ( );
			}
		}

		//===============================================================================================
		//===============================================================================================

		#endregion
	}
}
