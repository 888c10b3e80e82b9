using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// Root of the prefab Controller/RaController: it begins the game once it runs, runs it each
    /// frame and lives across scene loads. Awake runs inside RaceAnywhere.Instance, before the
    /// instance is set, so it must not touch RaceAnywhere.Instance.
    /// </summary>
    public class RaceAnywhereBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The state RaceAnywhere runs, kept here to be seen on the object.
        /// </summary>
        public IGameState _currentGameState;

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            RaceAnywhere.Instance.Begin();
        }

        private void Update()
        {
            RaceAnywhere.Instance.Run(Time.deltaTime);
        }
    }
}
