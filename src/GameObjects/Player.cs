using Microsoft.Xna.Framework;
using FlatRedBall;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;

using StickyBump.GameObjects.Car;
using StickyBump.Input;
using StickyBump.Interface;
using StickyBump.Levels;
using StickyBump.Others;
using StickyBump.Screens;

namespace StickyBump.GameObjects
{
    /// <summary>
    /// A joined player: its input, role, score, and while in an arena its car and HUD.
    /// </summary>
    public class Player : ICarController
    {
        #region Constants
        private const float minDriveForce = 25.0f;
        private const float maxDriveForce = 50.0f;
        private const float turboFactor = 2.0f;
        private const float turboTime = 1.5f;
        private const float paralysisTime = 3.0f;
        private const float vibrationStrength = 1.0f;
        private const float paralysisVibrationTime = 0.5f;
        private const float bumpVibrationTime = 0.2f;
        // after a swap by a bump, neither of the two can swap by a bump again for this long
        private const float bumpGuardTime = 1.0f;

        // the colours of ContentCentre.texLoginBlockCars, per player number
        private static readonly Color[] playerColors = { Color.Red, Color.Blue, Color.Lime, Color.Yellow };

        private static readonly Color turboColor = new Color(73, 31, 254);
        #endregion

        #region Fields
        private ScrGame scrGame;
        private IInput input;

        private float timeParalyzed;
        private float timeTurbo;
        private float timeSinceBumpSwap;
        #endregion

        #region Properties
        public int InternalPlayerIndex { get; private set; }
        public ScrGame.InputTypes InputType { get; private set; }
        public Color Color_ { get; private set; }
        public int Score { get; private set; }
        public bool IsBully { get; private set; }
        public bool IsActive { get; private set; }
        public BumperCar BumperCar_ { get; private set; }
        public PlayerHUD PlayerHUD_ { get; private set; }

        public bool IsParalyzed
        {
            get { return timeParalyzed > 0; }
        }

        public bool HasPower
        {
            get { return IsActive; }
        }

        // the rules only apply to a car in the arena during the ride
        private bool IsPlaying
        {
            get { return IsActive && scrGame.GameController.RideState == ScrGame.RideStates.Active; }
        }
        #endregion

        #region Constructor
        public Player(ScrGame scrGame, int playerNr, ScrGame.InputTypes inputType)
        {
            this.scrGame = scrGame;
            InternalPlayerIndex = playerNr;
            InputType = inputType;
            // playerNr must be 0 to 3, the length of playerColors.
            Color_ = playerColors[playerNr];
            Score = 0;
            // Every player starts as a bully.
            IsBully = true;
            IsActive = false;
            // Starts with the guard already elapsed, so the first bump can swap roles.
            timeSinceBumpSwap = bumpGuardTime;

            UserSettings userSettings = Info.userSettings;
            // Only the two keyboard types map to keys; any other input type is cast to a gamepad
            // index.
            if (inputType == ScrGame.InputTypes.Keyboard0)
                input = new InputKeyboard(userSettings.KeyPlayer1Up, userSettings.KeyPlayer1Down, userSettings.KeyPlayer1Right, userSettings.KeyPlayer1Left);
            else if (inputType == ScrGame.InputTypes.Keyboard1)
                input = new InputKeyboard(userSettings.KeyPlayer2Up, userSettings.KeyPlayer2Down, userSettings.KeyPlayer2Right, userSettings.KeyPlayer2Left);
            else
                input = new InputGamePad((int)inputType);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Puts the player's car and HUD in the arena, for a game that starts from nothing.
        /// </summary>
        public void Activate(SpawnPoint spawnPoint)
        {
            BumperCar_ = new BumperCar(scrGame, new Vector3(spawnPoint.position, 0.01f), spawnPoint.rotation, Color_, this);
            BumperCar_.controllingPlayer = this;
            // The car gets the sticky bumper exactly when the player is not a bully.
            BumperCar_.SetBumperType(!IsBully);
            BumperCar_.OnCollision += BumperCar_OnCollision;

            PlayerHUD_ = new PlayerHUD(scrGame, this);
            // Score restarts on every activation.
            Score = 0;
            IsActive = true;
        }

        /// <summary>
        /// Takes the player out of the arena; ScrGame destroys the car with the other entities.
        /// </summary>
        public void DeActivate()
        {
            // Calling this twice, or before Activate, does nothing.
            if (!IsActive)
                return;

            // Unhooked because the car outlives this call until ScrGame destroys it.
            BumperCar_.OnCollision -= BumperCar_OnCollision;
            BumperCar_ = null;
            PlayerHUD_.Destroy();
            PlayerHUD_ = null;
            // Cleared so the next activation does not start paralysed or boosted.
            timeParalyzed = timeTurbo = 0;
            IsActive = false;
        }

        /// <summary>
        /// The player left: its car and HUD go.
        /// </summary>
        public void Destroy()
        {
            if (!IsActive)
                return;

            // Kept because DeActivate sets BumperCar_ to null.
            BumperCar car = BumperCar_;
            DeActivate();
            car.Destroy();
        }

        public void Update()
        {
            input.Update();

            float seconds = TimeManager.SecondDifference;
            // These timers may go below zero; only the sign of timeParalyzed and timeTurbo is ever
            // tested.
            timeParalyzed -= seconds;
            timeTurbo -= seconds;
            timeSinceBumpSwap += seconds;

            if (PlayerHUD_ != null)
                PlayerHUD_.Update();
        }

        /// <summary>
        /// Swaps bully and sticky, and with it the car's bumper; byBump when the swap comes from a bump.
        /// </summary>
        public void SwitchRole(bool byBump)
        {
            // The role flips even while inactive; only the bumper waits until there is a car.
            IsBully = !IsBully;
            if (byBump)
            {
                // Only this player's guard restarts here.
                timeSinceBumpSwap = 0;
                Vibrate(bumpVibrationTime);
            }
            if (IsActive)
                BumperCar_.SetBumperType(!IsBully);
        }

        public void Paralyze()
        {
            timeParalyzed = paralysisTime;
            Vibrate(paralysisVibrationTime);
        }

        public string GetName()
        {
            // Shown numbers start at 1, e.g. index 0 is shown as 1.
            return Info.CurrentCulture.Player + " " + (InternalPlayerIndex + 1);
        }

        public int GetHUDPlayerIndex()
        {
            return InternalPlayerIndex;
        }

        // the pad of a pad player shakes when it is bumped or paralysed
        private void Vibrate(float seconds)
        {
            // Relies on the pad input types coming first in the enum, up to Controller3, with
            // values equal to the pad index.
            if (InputType <= ScrGame.InputTypes.Controller3)
                VibrationManager.Instance.Vibrate((int)InputType, vibrationStrength, seconds);
        }

        #region Collisions
        /// <summary>
        /// A sticky turns in its pylons at an enabled collector, a bully switches a disabled one.
        /// </summary>
        public bool CollisionWithCollector(Collector collector)
        {
            if (!IsPlaying)
                return false;

            // For example, a sticky carrying 3 pylons scores 3, and its bumper is emptied.
            if (!IsBully && collector.CollectorState == Collector.CollectorStates.Enabled && BumperCar_.StickyBumper_.PylonCount > 0)
            {
                Score += BumperCar_.StickyBumper_.PylonCount;
                BumperCar_.StickyBumper_.ClearBumper();
                scrGame.StickyBumpsCollector(this, collector);
                return true;
            }
            if (IsBully && collector.CollectorState == Collector.CollectorStates.Disabled)
                return scrGame.BullyBumpsCollector(this, collector);

            return false;
        }

        /// <summary>
        /// True when a sticky collects the pylon (the pylon then goes on the bumper).
        /// </summary>
        public bool CollisionWithPylon(Pylon pylon)
        {
            if (!IsPlaying || IsBully)
                return false;

            scrGame.StickyCollectsPylon(this, pylon);
            return true;
        }

        public bool CollisionWithBomb(Player owner)
        {
            if (!IsPlaying || IsBully)
                return false;

            // A bomb hit counts as a bump by the bomb's owner; true marks it as a bomb hit.
            scrGame.BullyBumpsSticky(this, owner, true);
            return true;
        }

        /// <summary>
        /// A bully gets a turbo boost; false while it already has one.
        /// </summary>
        public bool CollisionWithTurboSpot(TurboSpot turboSpot)
        {
            // A boost is neither stacked nor refreshed while one is running.
            if (!IsPlaying || !IsBully || timeTurbo > 0)
                return false;

            timeTurbo = turboTime;
            BumperCar_.FlashEffect(turboColor, true);
            return true;
        }

        public void LaunchedPylon()
        {
            if (IsActive)
                BumperCar_.FlashEffect(Color_, false);
        }

        public void RoundEndedByTime()
        {
            if (IsActive)
                BumperCar_.StickyBumper_.ClearBumper();
        }

        private void BumperCar_OnCollision(Fixture us, Fixture other, Contact contact)
        {
            BumperCar otherCar = other.Body.UserData as BumperCar;
            // Both cars of a contact raise this, but only the bully's handler acts, so a bump is
            // handled once.
            if (!IsPlaying || !IsBully || otherCar == null || otherCar.controllingPlayer == null)
                return;

            Player sticky = otherCar.controllingPlayer;
            // Both guards must have elapsed, so a pair that just swapped cannot swap straight back
            // while still touching.
            if (sticky.IsActive && !sticky.IsBully
                && timeSinceBumpSwap >= bumpGuardTime && sticky.timeSinceBumpSwap >= bumpGuardTime)
            {
                scrGame.BullyBumpsSticky(sticky, this, false);
            }
        }
        #endregion

        #region ICarController
        public float GetSpeed()
        {
            float speed = input.GetSpeed();
            // Zero input gives no force at all, not minDriveForce.
            if (IsParalyzed || speed == 0)
                return 0;

            // For a speed of 0.5 this is 25 + 25 * 0.5 = 37.5, or 75 under turbo.
            float force = minDriveForce + (maxDriveForce - minDriveForce) * speed;
            if (timeTurbo > 0)
                force *= turboFactor;
            return force;
        }

        public float GetDirection(float carRotation)
        {
            if (IsParalyzed)
                return carRotation + MathHelper.PiOver2;
            return input.GetAngle(carRotation);
        }
        #endregion
        #endregion
    }
}
