using System.Collections.Generic;

using StickyBump.Screens;
using StickyBump.GameObjects;

namespace StickyBump.Controllers
{
    // Lights the login block of the next free player slot and marks the taken ones as joined
    public class LoginBlockController
    {
        private ScrGame scrGame;

        private List<LoginBlock> loginBlocks;

        // The player slot whose block is lit, -1 when all are taken
        public int NrLit
        {
            get { return scrGame.GetNextPlayerNumber(); }
        }

        public LoginBlockController(ScrGame scrGame)
        {
            this.scrGame = scrGame;
            loginBlocks = new List<LoginBlock>();
        }

        public void AddLoginBlock(LoginBlock loginBlock)
        {
            loginBlocks.Add(loginBlock);
        }

        public void Update()
        {
            int nrLit = NrLit;
            foreach (LoginBlock loginBlock in loginBlocks)
            {
                if (scrGame.ArrPlayers[loginBlock.LoginBlockNr] != null)
                    loginBlock.ChangeState(LoginBlock.LoginBlockStates.Joined);
                else if (loginBlock.LoginBlockNr == nrLit)
                    loginBlock.ChangeState(LoginBlock.LoginBlockStates.NotJoinedLit);
                else
                    loginBlock.ChangeState(LoginBlock.LoginBlockStates.NotJoinedDark);
            }
        }

        // The blocks are entities: ScrGame destroys them
        public void Destroy()
        {
            loginBlocks.Clear();
        }
    }
}
