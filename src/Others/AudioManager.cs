/*
 * A lazily created singleton that plays sound effects read at startup from the Audio folder under
 * the content root, keyed by file name without extension. Looping music follows the user settings
 * through UpdateMusic, which runs on PlayMusic and on every Update. The music's loudness also
 * depends on the distance between a fixed listener and a movable emitter. PlayExtendedCue keeps
 * instances in a list that Update polls, so onFinished fires only while Update keeps being called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace StickyBump.Others
{
    public class AudioManager
    {
        // XACT sound banks cannot be built here: every cue is a SoundEffect loaded from Content/Audio/<cue>.wav
        public class CueBank
        {
            /// <summary>
            /// Keys are matched exactly as the file names are spelled; an unknown name makes the
            /// indexer throw KeyNotFoundException.
            /// </summary>
            public Dictionary<string, SoundEffect> Sounds { get; private set; }

            public CueBank(string directory)
            {
                Sounds = new Dictionary<string, SoundEffect>();
                foreach (string file in Directory.GetFiles(directory, "*.wav"))
                    Sounds[Path.GetFileNameWithoutExtension(file)] = SoundEffect.FromFile(file);
            }

            public void PlayCue(string name)
            {
                // With sound off the cue is skipped entirely, not played at zero volume.
                if (Info.userSettings.SoundOn)
                    Sounds[name].Play();
            }
        }

        class ExtendedCue
        {
            public SoundEffectInstance instance;
            public Helper.VoidNoArgs onFinished;
        }

        /// <summary>
        /// Music.wav must be in the Audio folder, or the constructor's lookup throws.
        /// </summary>
        const string musicCue = "Music";
        // up to this distance from the listener the music plays at full volume, farther away at this / distance
        const float musicFullVolumeDistance = 0.03f;

        static AudioManager instance;
        public static AudioManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new AudioManager();
                return instance;
            }
        }

        public CueBank SoundBank { get; private set; }

        SoundEffectInstance music;
        bool musicPlaying;
        /// <summary>
        /// The listener is never moved, so it stays at the origin and only the emitter position
        /// changes the music's volume.
        /// </summary>
        AudioListener listener = new AudioListener();
        AudioEmitter musicEmitter = new AudioEmitter();
        List<ExtendedCue> extendedCues = new List<ExtendedCue>();

        AudioManager()
        {
            SoundBank = new CueBank(Path.Combine(AppContext.BaseDirectory, FlatRedBallServices.Game.Content.RootDirectory, "Audio"));

            // DistanceScale is a static SoundEffect setting, so it changes the 3D falloff of every
            // effect, not only the music.
            SoundEffect.DistanceScale = musicFullVolumeDistance;
            music = SoundBank.Sounds[musicCue].CreateInstance();
            music.IsLooped = true;
        }

        public void PlayMusic()
        {
            musicPlaying = true;
            UpdateMusic();
        }

        public void StopMusic()
        {
            musicPlaying = false;
            music.Stop();
        }

        public void SetMusicEmitterPosition(Vector3 position)
        {
            musicEmitter.Position = position;
            // Applied at once so a moved emitter changes the volume of music that is already
            // playing.
            music.Apply3D(listener, musicEmitter);
        }

        /// <summary>
        /// Plays a cue and calls onFinished once, when it has stopped.
        /// </summary>
        public void PlayExtendedCue(string name, Helper.VoidNoArgs onFinished)
        {
            ExtendedCue cue = new ExtendedCue();
            // Each call makes a new instance, so one cue can overlap itself.
            cue.instance = SoundBank.Sounds[name].CreateInstance();
            cue.onFinished = onFinished;
            extendedCues.Add(cue);

            // An instance that is never played stays Stopped, so with sound off the next Update
            // removes it and calls onFinished straight away.
            if (Info.userSettings.SoundOn)
                cue.instance.Play();
        }

        public void Update()
        {
            UpdateMusic();

            // Walks backwards so RemoveAt shifts only entries already visited.
            for (int i = extendedCues.Count - 1; i >= 0; i--)
            {
                ExtendedCue cue = extendedCues[i];
                // Turning sound off mutes running cues instead of stopping them, so they still run
                // out and call back.
                cue.instance.Volume = Info.userSettings.SoundOn ? 1f : 0f;
                if (cue.instance.State == SoundState.Stopped)
                {
                    extendedCues.RemoveAt(i);
                    // Removed before onFinished, so a callback that starts another extended cue
                    // only appends past the part of the list still to visit.
                    cue.instance.Dispose();
                    cue.onFinished();
                }
            }
        }

        void UpdateMusic()
        {
            music.Volume = Info.userSettings.MusicVolume;
            // When either flag is off the music is paused, not stopped, so turning music back on
            // resumes where it was; StopMusic stops it instead.
            if (musicPlaying && Info.userSettings.MusicOn)
            {
                if (music.State != SoundState.Playing)
                {
                    music.Play();
                    // 3D settings are applied after each Play so a started or resumed instance
                    // uses the current emitter position.
                    music.Apply3D(listener, musicEmitter);
                }
            }
            else if (music.State == SoundState.Playing)
            {
                music.Pause();
            }
        }
    }
}
