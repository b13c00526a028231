#region Using Statements
#endregion

namespace GameEngine
{
    /// <summary>
    /// Show the rematch menu. appears after each match
    /// </summary>
    public class ReMatchMenu : MenuScreen
    {
        #region Constructor / Deconstructor / Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="ReMatchMenu"/> class.
        /// </summary>
        public ReMatchMenu()
            : base("ReMatch Menu")
        {
        }

        /// <summary>
        /// Initiallizes this instance.
        /// </summary>
        public override void Initiallize()
        {
            // add all the entries to the menu
            EntryList.Add(new EntryRematch(new Microsoft.Xna.Framework.Vector2( 100.0f, 150.0f))); 

            // Entries sit at x = 100 and step down 100 units from y = 150: Rematch at 150, Change
            // Settings at 250, Main Menu at 350.
            EntryList.Add(new EntryChangeSettings(new Microsoft.Xna.Framework.Vector2(100.0f, 250.0f)));

            // Main Menu is added last, so it is the lowest entry, and all three are added before
            // base.Initiallize runs.
            EntryList.Add(new EntryMainMenu(new Microsoft.Xna.Framework.Vector2(100.0f, 350.0f)));

            // initialize
            base.Initiallize();
        }
        #endregion

        #region Update / Overrides

        /// <summary>
        /// The internal <see cref="Entering">Preparation</see> step.
        /// </summary>
        /// <param name="playerInformation">The player information.</param>
        public override void Entering(PlayerInformation playerInformation)
        {
            // play music
            Core.MusicEngine.PlayMusic("ReMatchMenu");

            // perform base
            base.Entering(playerInformation);
        }

        /// <summary>
        /// The used to leave the menu.
        /// </summary>
        public override void Leaving()
        {
            // perform base
            base.Leaving();
        }

        #endregion
    }
}
