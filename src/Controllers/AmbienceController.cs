/*
 * Drives the arena's mood during play: it owns three light controllers, fades the light engine's
 * ambient colour, schedules random DJ cues and lowers the music while any cue plays. The game is
 * expected to call CreateLevel, then Update every frame, with the ride events StartingRide,
 * StartRide, StoppingRide and StopRide in that order, plus the gameplay hooks as events happen. A
 * value of -1 in ambientLightAlphaTarget, or in either timer, means that fade or countdown is
 * idle. Destroy relies on CreateLevel having built the wall light list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using StickyBump.Screens;
using StickyBump.Lighting;
using StickyBump.GameObjects;
using StickyBump.Others;
using StickyBump.Controllers.Lights;
using FlatRedBall.Graphics;

namespace StickyBump.Controllers
{
    public class AmbienceController
    {
        public ScrGame ScrGame_ { get; private set; }

        private const bool useBlueWallLights = false;

        /// <summary>
        /// Alpha values scale half-white into the ambient light, so 0.15 gives about 0.075 per
        /// channel in play and 0.2 gives 0.1 while paused; the rates are alpha units per second.
        /// </summary>
        private const float ambientAlphaNormal = 0.15f;
        private const float ambientAlphaPaused = 0.2f;
        private const float ambientAlphaRate = 0.1f;
        private const float ambientAlphaRateFlash = 3f;

        /// <summary>
        /// Distance the music emitter is moved back to while any DJ cue is playing.
        /// </summary>
        private const float musicVolumeLowDistance = 0.1f;

        private LevelController levelController;

        private RotatingLightsController rotatingLightsController;
        private ColoredLightController coloredLightController;
        private RunningLightController runningLightsController;

        private List<Light> wallLights;

        private float ambientLightAlpha;
        private float ambientLightAlphaTarget;
        private float ambientLightAlphaRate;

        private bool isLoginScreenActive;
        /// <summary>
        /// Seconds until StopRide runs by itself; only positive values count down, so 0 and -1 both
        /// leave it idle.
        /// </summary>
        private double timeUntilStopRide;

        /// <summary>
        /// Number of DJ cues started but not yet reported finished; the music stays lowered while
        /// this is above zero.
        /// </summary>
        private int djSoundsPlaying;
        /// <summary>
        /// Seconds until the next random DJ cue; 0 means Update picks a new delay, -1 means random
        /// cues are off.
        /// </summary>
        private double timeUntilRandomSound;

        public AmbienceController(LevelController levelController, ScrGame scrGame, bool isLoginScreenActive)
        {
            this.levelController = levelController;
            this.ScrGame_ = scrGame;
            this.isLoginScreenActive = isLoginScreenActive;

            rotatingLightsController = new RotatingLightsController(this);
            coloredLightController = new ColoredLightController(this);
            runningLightsController = new RunningLightController(this, levelController);

            // Starts fully bright with no fade target; CreateLevel later drops it straight to the
            // paused level.
            ambientLightAlpha = 1f;
            ambientLightAlphaTarget = -1f;
            ambientLightAlphaRate = ambientAlphaRate;

            timeUntilStopRide = -1;
            djSoundsPlaying = 0;
            // On the login screen random cues start at once, because 0 asks Update to schedule the
            // first delay.
            timeUntilRandomSound = this.isLoginScreenActive ? 0 : -1;

            AudioManager.Instance.PlayMusic();
        }

        public void CreateLevel()
        {
            CreateWallLights();

            // Rotating lights are built but stay off until StartingRide.
            rotatingLightsController.CreateLights();
            rotatingLightsController.IsOn = false;

            coloredLightController.CreateLights();

            runningLightsController.CreateLights();

            ambientLightAlpha = ambientAlphaPaused;
        }

        public void Destroy()
        {
            // wallLights is only created by CreateWallLights, so CreateLevel must have run before
            // Destroy.
            foreach (Light light in wallLights)
            {
                light.Destroy();
                ScrGame_.LightEngine_.RemoveLight(light);
            }
            wallLights.Clear();

            rotatingLightsController.Destroy();
            coloredLightController.Destroy();
            runningLightsController.Destroy();
        }

        public void Update()
        {
            rotatingLightsController.Update();
            coloredLightController.Update();
            runningLightsController.Update();

            //Ambient lights
            if (ambientLightAlphaTarget != -1)
            {
                // Min and Max clamp to the target so the alpha lands on it exactly, which lets the
                // else branch end the fade. Example: a flash from 0.8 toward 0.15 at 3 per second
                // ends after about 0.22 s; a fade from 0.2 to 0.15 at 0.1 per second takes 0.5 s.
                if (ambientLightAlpha < ambientLightAlphaTarget)
                    ambientLightAlpha = System.Math.Min(ambientLightAlpha + ambientLightAlphaRate * TimeManager.SecondDifference, ambientLightAlphaTarget);
                else if (ambientLightAlpha > ambientLightAlphaTarget)
                    ambientLightAlpha = System.Math.Max(ambientLightAlpha - ambientLightAlphaRate * TimeManager.SecondDifference, ambientLightAlphaTarget);
                else
                {
                    // Fade finished: mark it idle and restore the normal rate so a flash's fast
                    // rate does not carry into the next fade.
                    ambientLightAlphaTarget = -1;
                    ambientLightAlphaRate = ambientAlphaRate;
                }
            }

            ScrGame_.LightEngine_.ambientLight = Color.White * 0.5f * ambientLightAlpha;

            if (timeUntilRandomSound == 0)
            {
                // The login screen waits 20 to 24 seconds and play waits 10 to 19 seconds, since
                // Next(n) returns 0 to n-1.
                timeUntilRandomSound = isLoginScreenActive ? 20 + FlatRedBallServices.Random.Next(5) : 10 + FlatRedBallServices.Random.Next(10);
            }

            if (timeUntilRandomSound > 0)
            {
                timeUntilRandomSound -= TimeManager.SecondDifference;
                // Only crossing below zero fires the cue; setting the timer back to 0 makes the
                // next Update schedule the following one.
                if (timeUntilRandomSound < 0)
                {
                    if (isLoginScreenActive)
                        PlayDJSound("RandomDJSoundLogin");
                    else
                        PlayDJSound("RandomDJSound");

                    timeUntilRandomSound = 0;
                }
            }

            if (timeUntilStopRide > 0)
            {
                timeUntilStopRide -= TimeManager.SecondDifference;
                // One second after StoppingRide the ride is finished here; 0 then leaves this
                // countdown idle.
                if (timeUntilStopRide < 0)
                {
                    StopRide();
                    timeUntilStopRide = 0;
                }
            }
        }

        /// <summary>
        /// Lights come on and the ambient fades toward the play level before StartRide sets the
        /// lights moving.
        /// </summary>
        public void StartingRide()
        {
            rotatingLightsController.IsOn = true;
            coloredLightController.SetLightsState(ColoredLightController.ColoredLightsState.Flashing);

            ambientLightAlphaTarget = ambientAlphaNormal;

            PlayDJSound("StartRound");
        }

        public void StartRide()
        {
            rotatingLightsController.StartMoving();
            // Random cues begin with the ride: 0 asks Update to pick the first delay.
            timeUntilRandomSound = 0;
        }

        public void StoppingRide(bool playerFirst, bool endOfGame)
        {
            rotatingLightsController.StopMoving();

            if (endOfGame)
            {
                PlayDJSound("EndRoundFinal");
            }
            else if (playerFirst)
            {
                PlayDJSound("EndRoundNumber1");
            }
            else
            {
                PlayDJSound("EndRoundNumber1");
            }

            // StopRide then runs one second later from Update rather than right now.
            timeUntilStopRide = 1;
        }

        public void StopRide()
        {
            ambientLightAlphaTarget = ambientAlphaPaused;

            rotatingLightsController.IsOn = false;
            // Turns random cues off until StartRide sets the timer back to 0.
            timeUntilRandomSound = -1;
        }

        public void BullyBumpedSticky()
        {
            FlashAmbientLight();

            float rand = 0f;
            // With missile pylons on, rand stays 0 and the cat cue always plays; otherwise rand
            // lies in [0, 0.8), so the cat cue plays for about 5 in 8 bumps and the bomb cue for 3
            // in 8.
            if (!Info.userSettings.MissilePylons)
            {
                rand = (float)FlatRedBallServices.Random.NextDouble() * 0.8f;
            }
            if (rand < 0.5f)
            {
                PlayDJSound("CatBumpedMouse");
            }
            else
            {
                PlayDJSound("BombHitsMouse");
            }
        }

        public void BullyBumpedCollector()
        {
            PlayDJSound("CatBumpedCollector");
        }

        public void StickyCollectedPylon()
        {
            FlashAmbientLight();
        }

        public void StickyBumpedCollector(bool playerFirst, Player player)
        {
            runningLightsController.PlayerScored(player);
            coloredLightController.FlashInColor(player.Color_);

            PlayDJSound("TurnInPylons");

            // This cue overlaps TurnInPylons, raising djSoundsPlaying to 2, so the music stays
            // lowered until both have finished.
            if (playerFirst)
            {
                PlayDJSound("PlayerIsFirst");
            }
        }

        public void BombHitsSticky()
        {
            PlayDJSound("BombHitsMouse");
        }

        public void CollectorActivated()
        {
            PlayDJSound("CollectorActivated");
        }

        private void FlashAmbientLight()
        {
            // Jumps the ambient to 0.8, then fades back to the play level at the fast flash rate;
            // Update restores the normal rate once the target is reached.
            ambientLightAlphaTarget = ambientAlphaNormal;
            ambientLightAlpha = 0.8f;
            ambientLightAlphaRate = ambientAlphaRateFlash;
        }

        private void CreateWallLights()
        {
            wallLights = new List<Light>();
        }

        private void TurnMusicUp()
        {
            AudioManager.Instance.SetMusicEmitterPosition(Vector3.Zero);
        }

        private void TurnMusicDown()
        {
            // With sound off the emitter is left where it is, while TurnMusicUp still resets it to
            // the origin.
            if (Info.userSettings.SoundOn)
            {
                AudioManager.Instance.SetMusicEmitterPosition(Vector3.Backward * musicVolumeLowDistance);
            }
        }

        private void PlayDJSound(string cue)
        {
            // DJSoundFinished is passed as the cue's completion callback, pairing each increment
            // below with a decrement.
            AudioManager.Instance.PlayExtendedCue(cue, new Helper.VoidNoArgs(DJSoundFinished));

            // Only the first of several overlapping cues lowers the music.
            if (djSoundsPlaying < 1)
            {
                TurnMusicDown();
            }

            djSoundsPlaying++;
        }

        private void DJSoundFinished()
        {
            djSoundsPlaying--;
            // The music comes back only when the last overlapping cue has ended.
            if (djSoundsPlaying < 1)
            {
                TurnMusicUp();
            }
        }
    }
}
