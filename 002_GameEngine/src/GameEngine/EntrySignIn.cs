/*
 * Shows a single "Sign In" entry and leaves the menu once the active player signs in or accepts.
 * Accept closes the menu only for the active player. PlayerSignedIn compares gamer tags, replaces
 * activePlayer with the newly signed-in object and closes the menu. Cancel counts presses from any
 * player and switches to the main menu on the fifteenth, and Entering resets that count and starts
 * the menu music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xen;

namespace GameEngine
{
    public class SignInMenu : MenuScreen
    {
        int cancelCount;
        public SignInMenu()
            : base("Sign In Menu")
        {
        }

        public override void Initiallize()
        {
            EntryList.Add(new EntrySignIn(new Vector2(250, 350)));
            base.Initiallize();
        }

        public override void Accept(PlayerInformation player_)
        {
            if (activePlayer == player_)
                Core.MenuManager.RemoveFromTop();
        }

        public override void Cancel(PlayerInformation player_)
        {
            cancelCount++;
            if (cancelCount >= 15)
                Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, player_);
        }

        public override void Entering(PlayerInformation playerInformation)
        {
            cancelCount = 0;
            Core.MusicEngine.PlayMusic("SignInMenu");
            base.Entering(playerInformation);
        }

        public override void PlayerSignedIn(PlayerInformation player_)
        {
            if (player_.GamerTag == activePlayer.GamerTag)
            {
                activePlayer = player_;
                Core.MenuManager.RemoveFromTop();
            }
        }
    }
    class EntrySignIn : MenuEntry
    {

        public EntrySignIn(Vector2 Position)
            : base(AllMenus.SignInMenu, "Sign In", Position)
        {
            // The entry text names the active player when one is already set, and falls back to a
            // plain prompt otherwise.
            if(OwnerMenu.activePlayer != null)
                TextToDraw = OwnerMenu.activePlayer.GamerTag + " - Please Sign In";
            else
                TextToDraw = "Please Sign In";

        }
    }
}
