/*
 * Runs the track builder's first-use tutorial: on Start, unless the creator tutorial is already
 * done, it subscribes to the TrackBuilderBehaviour singleton's state-change events and reacts to
 * each new state with a localized popup or by toggling a guide-line canvas. For the
 * picture-loading step it stops the builder from starting to draw by itself and calls StartDrawing
 * only once the drawing popup is closed. Closing the surface-selection popup marks the creator
 * tutorial finished in RaceAnywhere, so later starts skip the subscription.
 */
using System;
using UnityEngine;
using Norvatia;
using SYNEVO;

namespace SYNEVO
{
public class TrackbuilderTutorial : MonoBehaviour
{
    public PopupDataTemplate _chooseSourcePopup;
    public PopupDataTemplate _drawingPopup;
    public PopupDataTemplate _selectSurfacePopup;
    public PopupDataTemplate _SurfaceSelectedPopup;

    public GameObject _tutorialLineCanvas;

    // Use this for initialization
    void Start()
    {
        ChooseSource();
    }

    private void ChooseSource()
    {
        if (TutorialDone())
        {
            return;
        }
        // Removing before adding keeps one subscription per handler if this runs more than once
        // against the same singleton.
        SingletonMonoBehaviour<TrackBuilderBehaviour>.Instance.EventBeforeStateChange -= OnTrackbuilderStateWillChange;
        SingletonMonoBehaviour<TrackBuilderBehaviour>.Instance.EventBeforeStateChange += OnTrackbuilderStateWillChange;

        SingletonMonoBehaviour<TrackBuilderBehaviour>.Instance.EventAfterStateChange -= OnTrackbuilderStateHasChanged;
        SingletonMonoBehaviour<TrackBuilderBehaviour>.Instance.EventAfterStateChange += OnTrackbuilderStateHasChanged;
    }

    private bool TutorialDone()
    {
        if (RaceAnywhere.Instance.tutorial.creatorDone)
        {
            return true;
        }
        return false;
    }

    private void OnTrackbuilderStateWillChange(TrackBuilderBehaviour.State newState)
    {

    }

    private void OnTrackbuilderStateHasChanged(TrackBuilderBehaviour.State newState)
    {
        switch (newState)
        {
            case TrackBuilderBehaviour.State.ChooseSource:
                StartChooseSourceTutorial();
                break;
            case TrackBuilderBehaviour.State.SelectSurface:
                StartChooseSurfaceTutorial();
                break;
            case TrackBuilderBehaviour.State.LoadAndValidatePicture:
                // Turns off the builder's automatic start of drawing after loading, so drawing
                // begins only from the drawing popup's close handler.
                SingletonMonoBehaviour<TrackBuilderBehaviour>.Instance.startDrawingAfterLoad = false;
                _tutorialLineCanvas.SetActive(true);
                StartDrawingTutorial();
                break;
            case TrackBuilderBehaviour.State.StartDrawing:
                _tutorialLineCanvas.SetActive(true);
                break;
            case TrackBuilderBehaviour.State.DrawingCompleted:
                _tutorialLineCanvas.SetActive(false);
                break;
            case TrackBuilderBehaviour.State.SurfaceSelected:
                StartSurfaceSelectedTutorial();
                break;
        }
    }
    private void StartSurfaceSelectedTutorial()
    { 
        ShowPopup(_SurfaceSelectedPopup);
    }

    private void StartChooseSurfaceTutorial()
    {
        // Closing this popup is what completes the creator tutorial.
        ShowPopup(_selectSurfacePopup, (popup) =>
        {
            FinishTrackbuilderTutorial();
        });
    }

    private void StartChooseSourceTutorial()
    {      
        ShowPopup( _chooseSourcePopup );
    }

    private void StartDrawingTutorial()
    {       
        ShowPopup(_drawingPopup, (popup) =>
        {
            SingletonMonoBehaviour<TrackBuilderBehaviour>.Instance.StartDrawing();
        });
    }

    /// <summary>
    /// Builds PopupData from the template, localizes it and shows it; only when a close handler is
    /// given does it go through ShowPopupInstant, which takes that handler.
    /// </summary>
    private void ShowPopup( PopupDataTemplate template, System.Action<Popup> onPopupClosed = null )
    {
        PopupData data = new PopupData( template._data );
        data = PopupService.Instance.LocalizePopupData( data );

        if ( onPopupClosed == null )
        {
            PopupService.Instance.ShowPopup( data  );
        }
        else
        {
            PopupService.Instance.ShowPopupInstant( data, onPopupClosed );
        }
    }

    private void FinishTrackbuilderTutorial()
    {
        RaceAnywhere.Instance.tutorial.FinishedCreator();
    }

}
}
