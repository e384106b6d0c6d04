/*
 * Shared static utilities: vector rotation, contact impulse, random colours, time formatting, XML
 * settings stored in isolated storage, an any-input check, a trial flag and the parameterless
 * callback delegate used for audio cues. The settings methods read and write Info.userSettings,
 * and ReadUserSettings falls back to a fresh UserSettings on any failure.
 */
using System;
using System.Text;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics.Contacts;
using FlatRedBall;
using System.Xml.Serialization;
using System.IO;
using FlatRedBall.Input;

namespace StickyBump.Others
{
    public static class Helper
    {
        public static Vector2 RotateVectorOverAngle(Vector2 vecVectorToRotate, float fAngle)
        {
            Vector2 vecNewVector = Vector2.Zero;
            // Standard 2D rotation by fAngle radians: rotating (1, 0) by π/2 gives about (0, 1).
            vecNewVector.X = (float)(vecVectorToRotate.X * System.Math.Cos(fAngle) - vecVectorToRotate.Y * System.Math.Sin(fAngle));
            vecNewVector.Y = (float)(vecVectorToRotate.X * System.Math.Sin(fAngle) + vecVectorToRotate.Y * System.Math.Cos(fAngle));
            return vecNewVector;
        }

        public static float GetCollisionImpulse(Contact contact)
        {
            float impulse = 0;
            // Takes the largest normal impulse over the manifold's points, so a contact with no
            // points yields 0.
            for (int i = 0; i < contact.Manifold.PointCount; i++)
            {
                impulse = System.Math.Max(impulse, contact.Manifold.Points[i].NormalImpulse);
            }
            return impulse;
        }

        public static Color GetRandomColor(int colorType)
        {
            Color randColor;
            switch (colorType)
            {
                case 1:
                    randColor = new Color(FlatRedBallServices.Random.Next(256), FlatRedBallServices.Random.Next(256), FlatRedBallServices.Random.Next(256));
                    // The smallest channel is zeroed only when it is strictly below both others;
                    // on a tie nothing is zeroed. Example: (40, 200, 90) becomes (0, 200, 90).
                    if (randColor.R < randColor.G && randColor.R < randColor.B)
                    {
                        randColor.R = 0;
                    }
                    else if (randColor.G < randColor.R && randColor.G < randColor.B)
                    {
                        randColor.G = 0;
                    }
                    else if (randColor.B < randColor.R && randColor.B < randColor.G)
                    {
                        randColor.B = 0;
                    }
                    break;
                case 2:
                    // Each channel is 0 to 127, so these colours are darker.
                    randColor = new Color(FlatRedBallServices.Random.Next(128), FlatRedBallServices.Random.Next(128), FlatRedBallServices.Random.Next(128));
                    break;
                default:
                    randColor = new Color(FlatRedBallServices.Random.Next(256), FlatRedBallServices.Random.Next(256), FlatRedBallServices.Random.Next(256));
                    break;
            }
            return randColor;
        }

        public static string ConvertTimeToString(double dTime, bool showCentiSeconds)
        {
            StringBuilder timeText = new StringBuilder();
            // Whole minutes with at least two digits: 90 s gives 01:30, and with centiseconds
            // 75.456 s gives 01:15.45, since 7545.6 % 100 floors to 45.
            timeText.Append(System.Math.Floor(dTime / 60d).ToString("00"));
            timeText.Append(":");
            if (!showCentiSeconds)
            {
                timeText.Append(System.Math.Floor(dTime % 60d).ToString("00"));
            }
            else
            {
                timeText.Append(System.Math.Floor(dTime % 60d).ToString("00"));
                timeText.Append(".");
                timeText.Append(System.Math.Floor(dTime * 100d % 100d).ToString("00"));
            }
            return timeText.ToString();
        }

        public static bool ReadUserSettings()
        {
            try
            {
                // Defaults are set first, so a missing file still leaves usable settings and
                // returns true.
                Info.userSettings = new UserSettings();

                using IsolatedStorageFile storeForDomain = IsolatedStorageFile.GetUserStoreForDomain();
                if (storeForDomain.FileExists("StickyBumpSettings.xml"))
                {
                    using IsolatedStorageFileStream isolatedStorageFileStream = storeForDomain.OpenFile("StickyBumpSettings.xml", FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));
                    UserSettings deserializedSettings = serializer.Deserialize(isolatedStorageFileStream) as UserSettings;
                    if (deserializedSettings != null)
                    {
                        // Loaded settings pass through ValidateAndChange before they replace the
                        // defaults.
                        deserializedSettings.ValidateAndChange();
                        Info.userSettings = deserializedSettings;
                    }
                    isolatedStorageFileStream.Close();
                }
                storeForDomain.Close();
            }
            catch (Exception)
            {
                // Any failure, including malformed XML, falls back to defaults and returns false.
                Info.userSettings = new UserSettings();
                return false;
            }
            return true;
        }

        public static bool WriteUserSettings()
        {
            try
            {
                // With no settings in memory nothing is written and the method still returns true.
                if (Info.userSettings != null)
                {
                    IsolatedStorageFile storeForDomain = IsolatedStorageFile.GetUserStoreForDomain();
                    // FileMode.Create replaces any existing settings file.
                    IsolatedStorageFileStream isolatedStorageFileStream = storeForDomain.OpenFile("StickyBumpSettings.xml", FileMode.Create);
                    XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));
                    serializer.Serialize(isolatedStorageFileStream, Info.userSettings);
                    isolatedStorageFileStream.Close();
                    storeForDomain.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static bool AnyKeyOrButtonPressed()
        {
            // The keyboard counts any key held right now, while gamepads count only buttons pushed
            // this frame, across all four pad slots.
            if (Microsoft.Xna.Framework.Input.Keyboard.GetState().GetPressedKeys().Length > 0)
            {
                return true;
            }

            for (int i = 0; i < 4; i++)
            {
                if (InputManager.Xbox360GamePads[i].AnyButtonPushed())
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsTrialMode()
        {
            // Always false, so callers never take a trial path.
            return false;
        }

        /// <summary>
        /// Callback shape passed to PlayExtendedCue to report that a cue has finished.
        /// </summary>
        public delegate void VoidNoArgs();
    }
}
