/*
 * Drives computer-controlled players. Each Update hands the same UpdateState to every AIPlayer in
 * the private list, in list order, then asks to be updated again once per frame in asynchronous
 * mode.
 */
using Xen;
using System.Collections.Generic;

namespace GameEngine.AI
{
    #region AIEngine Class

    public class AIEngine : IUpdate
    {
        #region Data Members        
        
        /// <summary>
        /// Created once in the constructor and never reassigned, because the field is readonly.
        /// </summary>
        private readonly List<AIPlayer> _listAiPlayers;  

        #endregion

        #region Constructors

        public AIEngine()
        {
            _listAiPlayers = new List<AIPlayer>();  
        }

        #endregion

        #region Public Methods
        
        public void PrepareMatch()
        {
        }

        #endregion

        #region Interface Implementation
        
        public UpdateFrequency Update(UpdateState state)
        {
            // update all AIs
            foreach (AIPlayer aiPlayer in _listAiPlayers)
                aiPlayer.Update(state);

            return UpdateFrequency.OncePerFrameAsync;
        }
        
        #endregion
    }

    #endregion
}
