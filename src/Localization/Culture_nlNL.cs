/*
 * Dutch strings for the game's culture interface. Each property returns a fixed literal, and
 * TextureIndex selects the matching texture set. Some strings are composite format patterns with
 * numbered placeholders for callers to fill. Others are multi-line texts joined with the platform
 * newline, so line breaks follow the running platform.
 */
using System;

namespace StickyBump.Localization
{
    public class Culture_nlNL : ICulture
    {
        public int TextureIndex
        {
            get { return 1; } // dutch textures have index 1
        }

        #region Texts
        
        public string Back
        {
            get { return "terug"; }
        }
        public string Ok
        {
            get { return "oke"; }
        }
        public string Next
        {
            get { return "volgende"; }
        }
        public string Cancel
        {
            get { return "annuleren"; }
        }
        public string Done
        {
            get { return "klaar"; }
        }
        public string Continue
        {
            get { return "verder"; }
        }
        public string Player
        {
            get { return "speler"; }
        }
        public string StartGame
        {
            get { return "start spel"; }
        }
        public string Keys
        {
            get { return "toetsen"; }
        }
        public string Options
        {
            get { return "instellingen"; }
        }
        public string Credits
        {
            get { return "credits"; }
        }
        public string ExitGame
        {
            get { return "afsluiten"; }
        }
        public string Music
        {
            get { return "muziek"; }
        }
        public string Sound
        {
            get { return "geluiden"; }
        }
        public string Screen
        {
            get { return "scherm"; }
        }
        public string Rockets
        {
            get { return "raketten"; }
        }
        public string Balancing
        {
            get { return "balancing"; }
        }
        /// <summary>
        /// On, Off, Full and Window are the upper-case setting values; Window reads KLEIN, the
        /// Dutch word for small.
        /// </summary>
        public string On
        {
            get { return "AAN"; }
        }
        public string Off
        {
            get { return "UIT"; }
        }
        public string Full
        {
            get { return "VULLEN"; }
        }
        public string Window
        {
            get { return "KLEIN"; }
        }
        /// <summary>
        /// The credits are a single string in which runs of two or three newlines create the blank
        /// lines between headings and names. Changing the spacing means adding or removing NewLine
        /// terms.
        /// </summary>
        public string CreditsText
        {
            get { return "een spel van" + System.Environment.NewLine +
                            System.Environment.NewLine + 
                            "ALEX MORGAN" + System.Environment.NewLine +
                            System.Environment.NewLine +
                            System.Environment.NewLine +
                            "muziek door" + System.Environment.NewLine +
                            "CHRIS TAYLOR" + System.Environment.NewLine + 
                            System.Environment.NewLine +
                            "boxart" + System.Environment.NewLine + 
                            "RobinDraws" + System.Environment.NewLine + 
                            System.Environment.NewLine +
                            "technische ondersteuning" + System.Environment.NewLine +
                            "PAT BAKER" + System.Environment.NewLine +
                            System.Environment.NewLine +
                            System.Environment.NewLine +
                            "En veel dank voor iedereen" + System.Environment.NewLine +
                            "die heeft helpen testen!" + System.Environment.NewLine +
                            System.Environment.NewLine +
                            System.Environment.NewLine +
                            "www.gamestudio.example"; }
        }
        public string Restart
        {
            get { return "herstarten"; }
        }
        public string SwitchArena
        {
            get { return "andere arena"; }
        }
        public string EndGame
        {
            get { return "einde spel"; }
        }
        public string GameGuide
        {
            get { return "spelregels"; }
        }
        /// <summary>
        /// This is a composite format pattern whose {0} and {1} are filled in argument order. For
        /// example, 2 and 5 give "spelregels 2 van 5".
        /// </summary>
        public string GameGuidePage
        {
            get { return "spelregels {0} van {1}"; }
        }
        public string ExitGuide
        {
            get { return "ik ken de regels!"; }
        }
        public string KeysTitle
        {
            get { return "toetsen"; }
        }
        /// <summary>
        /// The {0} takes the winner. If these patterns are passed to string.Format, any literal
        /// brace added here must be doubled, or formatting throws.
        /// </summary>
        public string PlayerWins
        {
            get { return "{0} wint"; }
        }

        /// <summary>
        /// The round number comes first and the round total second, so 3 and 5 give "ronde 3 van
        /// 5".
        /// </summary>
        public string RoundNumber
        {
            get { return "ronde {0} van {1}"; }
        }

        public string PlayAgain
        {
            get { return "opnieuw spelen"; }
        }

        public string FinalRound
        {
            get { return "laatste ronde!"; }
        }

        /// <summary>
        /// Like LeavingPlayer below, this pattern carries a single {0} slot for the player;
        /// removing the slot silently drops that value from the text.
        /// </summary>
        public string WelcomePlayer
        {
            get { return "Welkom Speler {0}!"; }
        }

        public string JoinGame
        {
            get { return "meedoen"; }
        }

        public string LeavingPlayer
        {
            get { return "Ga je weg, {0}?"; }
        }

        public string GameWillEnd
        {
            get { return "Het spel zal eindigen."; }
        }

        public string LeaveGame
        {
            get { return "weggaan"; }
        }

        /// <summary>
        /// Returns the same word as LeaveGame, so both leave actions show the same label in Dutch.
        /// </summary>
        public string LeaveAndEnd
        {
            get { return "weggaan"; }
        }

        public string ErrorLoadingSettings
        {
            // A two-line message; the second line says the old settings remain in effect.
            get { return "Fout bij het laden van de instellingen." + System.Environment.NewLine +
                         "Oude instellingen van kracht."; }
        }

        public string AtLeast1Player
        {
            // The second line tells players to press A on a controller to join.
            get { return "Sorry! Minstens 1 speler nodig." + System.Environment.NewLine +
                         "Mee doen? Druk op A op controller."; }
        }

        public string GameStart1Player
        {
            // The message runs over three lines: the game starts with one player, and others can
            // join by pressing A.
            get { return "Spel zal starten met 1 speler."+ System.Environment.NewLine +
                         "Anderen kunnen meedoen," + System.Environment.NewLine +
                         "door op A te drukken."; }
        }

        /// <summary>
        /// The story text is split into three properties, each a complete sentence.
        /// </summary>
        public string StoryLine1
        {
            get { return "Ze zeggen dat 's nachts, als iedereen weg is, de botsauto's ontwaken."; }
        }

        public string StoryLine2
        {
            get { return "Ze besturen zichzelf en spelen een heel eigen spel."; }
        }

        public string StoryLine3
        {
            get { return "Een spel genaamd Bumperklevers."; }
        }
        #endregion
    }
}
