using System;

namespace SYNEVO
{
    /// <summary>
    /// A state of the game that RaceAnywhere runs: Begin when it is switched to, Run each frame
    /// with the scaled frame time, Finish calling back once it is over (the next state begins
    /// inside that callback).
    /// </summary>
    public interface IGameState
    {
        event Action<IGameState> EventInTransitionFinished;

        void Begin(IGameState previousState);

        void Run(float dTime);

        void Finish(Action callback);
    }
}
