/*
 * Contract for one language's interface text: a texture index, plus one read-only string for each
 * label, prompt, message, credits text and story line.
 */
namespace StickyBump.Localization
{
    public interface ICulture
    {
        /// <summary>
        /// This is the only member that is not a string; it is an integer index, not text.
        /// </summary>
        int TextureIndex
        {
            get;
        }
        string Back
        {
            get;
        }
        string Ok
        {
            get;
        }
        string Next
        {
            get;
        }
        /// <summary>
        /// Cancel is also the label of the GameLogoutMenu item that closes the window without
        /// calling any callback.
        /// </summary>
        string Cancel
        {
            get;
        }
        string Done
        {
            get;
        }
        string Continue
        {
            get;
        }
        string Player
        {
            get;
        }
        string StartGame
        {
            get;
        }
        string Keys
        {
            get;
        }
        string Options
        {
            get;
        }
        string Credits
        {
            get;
        }
        string ExitGame
        {
            get;
        }
        string Music
        {
            get;
        }
        string Sound
        {
            get;
        }
        string Screen
        {
            get;
        }
        string Rockets
        {
            get;
        }
        string Balancing
        {
            get;
        }
        string On
        {
            get;
        }
        string Off
        {
            get;
        }
        string Full
        {
            get;
        }
        string Window
        {
            get;
        }
        string CreditsText
        {
            get;
        }
        string Restart
        {
            get;
        }
        string SwitchArena
        {
            get;
        }
        string EndGame
        {
            get;
        }
        string GameGuide
        {
            get;
        }
        string GameGuidePage
        {
            get;
        }
        string ExitGuide
        {
            get;
        }
        string KeysTitle
        {
            get;
        }
        string PlayerWins
        {
            get;
        }
        string RoundNumber
        {
            get;
        }
        string PlayAgain
        {
            get;
        }
        string FinalRound
        {
            get;
        }
        string WelcomePlayer
        {
            get;
        }
        string JoinGame
        {
            get;
        }
        /// <summary>
        /// GameLogoutMenu uses LeavingPlayer as a composite format string, with the player's name
        /// as argument {0}.
        /// </summary>
        string LeavingPlayer
        {
            get;
        }
        /// <summary>
        /// GameWillEnd goes on a new line under LeavingPlayer when leaving will end the game.
        /// </summary>
        string GameWillEnd
        {
            get;
        }
        /// <summary>
        /// LeaveGame labels the leave item when the game can continue. LeaveAndEnd labels it when
        /// the game cannot.
        /// </summary>
        string LeaveGame
        {
            get;
        }
        string LeaveAndEnd
        { 
            get;
        }
        string ErrorLoadingSettings
        {
            get;
        }
        string AtLeast1Player
        {
            get;
        }
        string GameStart1Player
        {
            get;
        }
        /// <summary>
        /// The story text is split into three lines, each read on its own.
        /// </summary>
        string StoryLine1
        {
            get;
        }
        string StoryLine2
        {
            get;
        }
        string StoryLine3
        {
            get;
        }
    }
}
