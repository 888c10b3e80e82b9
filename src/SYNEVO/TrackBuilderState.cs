/*
 * Game state that enters the track builder: Begin marks the shared cache as building a track,
 * hides the track selection panel and starts TrackBuilderBehaviour, while the other state methods
 * do no work and complete their callbacks at once.
 */
using System;
using UnityEngine;
using Norvatia;

namespace SYNEVO
{
    public class TrackBuilderState : IGameState
    {
        public event Action<IGameState> EventInTransitionFinished = x => { };
        public event Action<IGameState> EventOutTransitionFinished = x => { };

        public event Action<IGameState> EventRunFinished = x => { };

        public void Init()
        {
        }

        public void Begin(IGameState previousState)
        {
            RaceAnywhere.Instance.cache.isBuildingTrack = true;

            var trackSelectPanel = RaceAnywhere.Instance.UI.GetPanel("TrackSelect");
            trackSelectPanel.HidePanel(null, null);

            TrackBuilderBehaviour.Instance.Begin();
        }

        public void Run(float dTime)
        {
        }

        public void Finish(Action callback)
        {
            // Cleanup completes synchronously with true, so the callback runs before Finish
            // returns; a null callback is skipped.
            Cleanup(x =>
            {
                if (callback != null) callback();
            });
        }

        public void Cleanup(Action<bool> callback)
        {
            if (callback != null) callback(true);
        }

        public void Dispose(Action<bool> callback)
        {
            if (callback != null) callback(true);
        }
    }
}
