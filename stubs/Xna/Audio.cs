// Stands in for the XNA Framework 3.1: XACT audio. No sound data exists here: each cue played
// prints "frame N: cue NAME" and is over at once.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { }

        public void Update() { }

        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string waveBankFilename) { }

        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void Dispose() { }
    }

    public class Cue : IDisposable
    {
        private readonly string name;

        internal Cue(string name)
        {
            this.name = name;
        }

        public bool IsStopped { get; private set; }

        /// <summary>
        /// Play prints the cue and marks it stopped at once, unlike XNA, where IsStopped stays
        /// false until the sound ends; no settings, wave or sound bank file is ever opened.
        /// </summary>
        public void Play()
        {
            Screen.Print("cue " + name);
            IsStopped = true;
        }

        public void Stop(AudioStopOptions options)
        {
            IsStopped = true;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }

        public void Dispose() { }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
        public Vector3 Up { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
        public Vector3 Up { get; set; }
        public Vector3 Velocity { get; set; }
    }
}
