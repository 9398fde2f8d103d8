/*
 * Plays sound through the XACT engine. A GameComponent owns the engine, the wave bank and the
 * sound bank, and starts the intro music in Initialize. Positional effects go through Play3DCue,
 * which wraps the cue with its emitter and adds it to activeCues. Each Update moves the listener
 * to the camera's look-at point, reapplies 3D to cues still playing, disposes finished cues and
 * pools their wrappers, then ticks the engine. Music and commentary each keep one cue, which is
 * replaced on every request. Initialize must run before any play method, because every field is
 * created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GameClasses
{
    public class SoundManager : GameComponent
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        AudioListener listener;
        AudioEmitter emitter;

        Cue musicCue;
        Cue commCue;  //game commentary
 
        /// <summary>
        /// Holds wrappers for the cues now playing; Update removes each one after its cue stops.
        /// </summary>
        List<Cue3D> activeCues;
        /// <summary>
        /// Recycles Cue3D wrappers only; the Cue inside each wrapper is disposed before the wrapper
        /// goes back in the pool.
        /// </summary>
        Stack<Cue3D> cuePool;

        /// <summary>
        /// The values are passed as ints to AddGameEvent. That method has no case for FINISHLEVEL,
        /// so that event plays no sound.
        /// </summary>
        public enum GAME_EVENTS {
            MENUCHANGE,
            MENUSELECT,
            MENUGO,
            PAUSE,
            UNPAUSE,
            FINISHLEVEL,
            STARTNEXTLEVEL
        };

        //the game events under the names the game's screens use:
        public static class GameSounds
        {
            public const int SelectionSFX = (int)GAME_EVENTS.MENUCHANGE;
            public const int MenuConfirmSFX = (int)GAME_EVENTS.MENUGO;
            public const int MenuSelectionSFX = (int)GAME_EVENTS.MENUSELECT;
            public const int InGameMenuSelectionSFX = (int)GAME_EVENTS.UNPAUSE;
            public const int PauseSFX = (int)GAME_EVENTS.PAUSE;
            public const int LevelStartCommSFX = (int)GAME_EVENTS.STARTNEXTLEVEL;
        }

        /// <summary>
        /// The emitter is kept by reference, so a caller that moves it after Play3DCue has its new
        /// position picked up on the next Update.
        /// </summary>
        private class Cue3D 
        {
            public Cue Cue;
            public AudioEmitter Emitter;
        }

        public SoundManager(Game game)
            : base(game)
        {
        }

        public override void Initialize() 
        {
            listener = new AudioListener();
            emitter = new AudioEmitter();
            activeCues = new List<Cue3D>();
            cuePool = new Stack<Cue3D>();

            audioEngine = new AudioEngine("Content/Sound/JSFsounds.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Sound/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Sound/Sound Bank.xsb");

            // The listener's orientation is fixed here; Update changes only its position.
            listener.Forward = Vector3.UnitZ;
            listener.Up = Vector3.UnitY;

            // start playing some ambient intro music from the start

            musicCue = soundBank.GetCue("IntroMusic");
            // musicCue is set here, and PlayMusic later stops and disposes it without a null
            // check, so PlayMusic depends on Initialize having run.
            musicCue.Play();

            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if a bank dispose throws. The banks
            // are disposed before the engine they were created from.
            try
            {
                if (disposing)
                {
                    soundBank.Dispose();
                    waveBank.Dispose();
                    audioEngine.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        
        public override void Update(GameTime gameTime)
        {
            listener.Position = GameCamera.LookAtPos;

            // i advances only when a cue is kept, because RemoveAt shifts later entries down. For
            // example, if the cue at index 0 stops, the former index 1 moves to 0 and is checked
            // next.
            for (int i = 0; i < activeCues.Count; )
            {
                Cue3D cue3D = activeCues[i];

                if (cue3D.Cue.IsStopped)
                {
                    cue3D.Cue.Dispose();
                    cuePool.Push(cue3D);
                    activeCues.RemoveAt(i);
                }
                else
                {
                    // Reapply 3D because listener move every frame and emitter may have moved
                    Apply3D(cue3D);
                    ++i;
                }
            }

            // XACT only advances cue playback and 3D settings when the engine is updated, so this
            // must run every frame.
            audioEngine.Update();
 
            base.Update(gameTime);
        }

        public Cue Play3DCue(string cueName, AudioEmitter emitter)
        {
            Cue3D cue3D;

            // A pooled wrapper is reused when one is available, which saves an allocation per
            // sound.
            if (cuePool.Count > 0)
                cue3D = cuePool.Pop();
            else
                cue3D = new Cue3D();

            // Get actual cue
            cue3D.Cue = soundBank.GetCue(cueName);
            cue3D.Emitter = emitter;

            // Apply 3D
            Apply3D(cue3D);

            // Play sound
            cue3D.Cue.Play();

            // Add to active list
            activeCues.Add(cue3D);

            // The cue stays in activeCues until it stops, even if the caller holds the returned
            // reference.
            return cue3D.Cue;
        }

        /// <summary>
        /// One shared member emitter takes every cue's values in turn; this works because each
        /// cue's Apply3D call uses it straight away.
        /// </summary>
        private void Apply3D(Cue3D cue3D)
        {
            // Copy values because property setters do not copy the structure, they set field pointers
            emitter.Position = cue3D.Emitter.Position;
            emitter.Forward = cue3D.Emitter.Forward;
            emitter.Up = cue3D.Emitter.Up;
            emitter.Velocity = cue3D.Emitter.Velocity;

            cue3D.Cue.Apply3D(listener, emitter);
        }

        /// <summary>
        /// type indexes ProjectileManager.speeds before the switch, so it must be a valid index
        /// there. Types other than 0–4 build the emitter but play nothing. Velocity is the unit
        /// direction times the speed, for example a direction of (0,0,5) with speed 10 gives
        /// (0,0,10).
        /// </summary>
        public void AddGunSound(Vector3 pos, Vector3 dir, int type)
        {
            dir.Normalize();

            // Setup the emitter to go along with the projectile
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = pos;
            projectileEmitter.Forward = dir;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = dir * ProjectileManager.speeds[type];

            switch (type)
            {
                case 1:
                    Play3DCue("BulletFire", projectileEmitter);
                    break;
                case 2:
                    Play3DCue("EnergyFire", projectileEmitter);
                    break;
                case 0:
                    Play3DCue("LaserFire", projectileEmitter);
                    break;
                case 3:
                    Play3DCue("PlasmaFire", projectileEmitter);
                    break;
                case 4:
                    Play3DCue("MissileFire", projectileEmitter);
                    break;
            }
        }

        /// <summary>
        /// This works like AddGunSound but adds type 8 ("WrongHit"), so speeds must have an entry
        /// at index 8 for that case.
        /// </summary>
        public void AddHitSound(Vector3 pos, Vector3 dir, int type)
        {
            dir.Normalize();

            // Setup the emitter to go along with the projectile
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = pos;
            projectileEmitter.Forward = dir;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = dir * ProjectileManager.speeds[type];

            switch (type)
            {
                case 1:
                    Play3DCue("BulletHit", projectileEmitter);
                    break;
                case 2:
                    Play3DCue("EnergyHit", projectileEmitter);
                    break;
                case 0:
                    Play3DCue("LaserHit", projectileEmitter);
                    break;
                case 3:
                    Play3DCue("PlasmaHit", projectileEmitter);
                    break;
                case 4:
                    Play3DCue("MissileHit", projectileEmitter);
                    break;
                case 8:
                    Play3DCue("WrongHit", projectileEmitter);
                    break;
            }
        }

        /// <summary>
        /// Explosions use a fixed velocity of UnitZ instead of a projectile speed; the flag selects
        /// the player or the enemy cue.
        /// </summary>
        public void AddExplosionSound(Vector3 pos, Vector3 dir, bool playerExplode)
        {
            dir.Normalize();

            // Setup the emitter to go along with the projectile
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = pos;
            projectileEmitter.Forward = dir;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = Vector3.UnitZ;

            if (playerExplode)
            {
                Play3DCue("PlayerExplosion", projectileEmitter);
            }
            else
            {
                Play3DCue("EnemyExplosion", projectileEmitter);
            }
        }

        /// <summary>
        /// Plays "PlayerHit" at the collision point with the same fixed velocity as explosions.
        /// </summary>
        public void AddEnemyCollisionSound(Vector3 pos, Vector3 dir)
        {
            dir.Normalize();

            // Setup the emitter to go along with the projectile
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = pos;
            projectileEmitter.Forward = dir;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = Vector3.UnitZ;

            Play3DCue("PlayerHit", projectileEmitter);
        }

        /// <summary>
        /// Plays "PowerUp" at the pickup point, placed the same way.
        /// </summary>
        public void AddPowerUpSound(Vector3 pos, Vector3 dir)
        {
            dir.Normalize();

            // Setup the emitter to go along with the projectile
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = pos;
            projectileEmitter.Forward = dir;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = Vector3.UnitZ;

            Play3DCue("PowerUp", projectileEmitter);
        }

        /// <summary>
        /// Menu and state sounds are placed at the world origin, so their volume still follows
        /// where the listener (the camera look-at point) is.
        /// </summary>
        public void AddGameEvent(int eventID)
        {
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = Vector3.Zero;
            projectileEmitter.Forward = Vector3.UnitZ;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = Vector3.UnitZ;

            switch (eventID)
            {
                case (int)GAME_EVENTS.MENUCHANGE:
                    Play3DCue("MenuChange", projectileEmitter);
                    break;
                case (int)GAME_EVENTS.MENUGO:
                    Play3DCue("MenuGo", projectileEmitter);
                    break;
                case (int)GAME_EVENTS.MENUSELECT:
                    Play3DCue("MenuSelect", projectileEmitter);
                    break;
                case (int)GAME_EVENTS.PAUSE:
                    Play3DCue("Pause", projectileEmitter);
                    break;
                case (int)GAME_EVENTS.STARTNEXTLEVEL:
                    Play3DCue("StartNextLevel", projectileEmitter);
                    break;
                case (int)GAME_EVENTS.UNPAUSE:
                    Play3DCue("Unpause", projectileEmitter);
                    break;
            }
        }

        /// <summary>
        /// Plays any named cue at the origin with zero velocity, for sounds that have no event id.
        /// </summary>
        public void AddSoundEvent(string cueName)
        {
            AudioEmitter projectileEmitter = new AudioEmitter();
            projectileEmitter.Position = Vector3.Zero;
            projectileEmitter.Forward = Vector3.Forward;
            projectileEmitter.Up = Vector3.Up;
            projectileEmitter.Velocity = Vector3.Zero;

            Play3DCue(cueName, projectileEmitter);
        }

        /// <summary>
        /// The old track is stopped as authored, which allows any authored fade-out, then disposed
        /// before the new cue is fetched and played.
        /// </summary>
        public void PlayMusic(string musicName)
        {
            musicCue.Stop(AudioStopOptions.AsAuthored);
            musicCue.Dispose();
            musicCue = soundBank.GetCue(musicName);
            musicCue.Play();
        }

        /// <summary>
        /// commCue is not created in Initialize, so it is null until the first commentary, hence
        /// the check.
        /// </summary>
        public void PlayComm(string commName)
        {
            if (commCue != null)
            {
                commCue.Stop(AudioStopOptions.AsAuthored);
                commCue.Dispose();
            }
            commCue = soundBank.GetCue(commName);
            commCue.Play();
        }
    }
}
