/*
 * Builds the music player, effects player, audio listener and AudioController through Factory,
 * keeps all four across scene loads, and holds the music and effects volumes. Init must run first,
 * because Begin, Finish and SetMusicVolume use the music player it creates. Volumes are clamped to
 * 0..1 and saved in PlayerPrefs only when persist is true.
 */
using System;
using UnityEngine;
using Norvatia;

namespace SYNEVO
{
    /// <summary>
    /// The game's sound: the music player and the sound effects' AudioController, built by
    /// Factory and kept across scenes, with their volumes (0..1), kept in PlayerPrefs when persisted.
    /// </summary>
    public class AudioControllerProxy
    {
        private const string MUSIC_VOLUME_KEY = "synevo.options.musicvolume";
        private const string SOUND_VOLUME_KEY = "synevo.options.soundvolume";

        public MusicPlayer musicPlayer { get; private set; }
        public float audioVolume { get; private set; }

        private AudioPlayer audioPlayer;
        private AudioListener audioListener;
        private AudioController soundController;

        public void Init()
        {
            this.musicPlayer = Factory.CreateMusicPlayer();
            this.audioPlayer = Factory.CreateAudioPlayer();
            this.audioListener = Factory.CreateAudioListener();
            this.soundController = Factory.CreateAudioController();
            UnityEngine.Object.DontDestroyOnLoad(this.musicPlayer.gameObject);
            UnityEngine.Object.DontDestroyOnLoad(this.audioPlayer.gameObject);
            UnityEngine.Object.DontDestroyOnLoad(this.audioListener.gameObject);
            UnityEngine.Object.DontDestroyOnLoad(this.soundController.gameObject);

            // A missing key reads as 1, full volume; false keeps the stored value from being
            // written back unchanged.
            this.SetMusicVolume(PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f), false);
            this.SetSoundVolume(PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1f), false);
        }

        /// <summary>
        /// The menu music, the instrumental loop.
        /// </summary>
        public void Begin()
        {
            this.musicPlayer.Switch(true, MusicPlayer.Style.Instrumental);
        }

        public void Finish(Action callback)
        {
            // The callback runs right after stopping, with no fade; null is allowed.
            this.musicPlayer.source.Stop();
            if (callback != null)
                callback();
        }

        public void SetMusicVolume(float volume, bool persist)
        {
            // The music volume lives on the player itself, and the clamped value is what gets
            // stored, so 1.4 is saved as 1.
            this.musicPlayer.volume = Mathf.Clamp01(volume);
            if (persist)
                PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, this.musicPlayer.volume);
        }

        public void SetSoundVolume(float volume, bool persist)
        {
            this.audioVolume = Mathf.Clamp01(volume);
            // The effects volume is applied through the static AudioController, not the created
            // instance.
            AudioController.SetGlobalVolume(this.audioVolume);
            if (persist)
                PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, this.audioVolume);
        }
    }
}
