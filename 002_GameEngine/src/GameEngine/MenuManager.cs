/*
 * Keeps a stack of menu screens whose top is the current screen, routes every local player's
 * controller input to it, and draws the layout and then each screen. Screen changes are deferred.
 * TransitionToMenu, AddOnTop and RemoveFromTop call Leaving on the current screen and queue the
 * change, and Update applies it once that screen is Inactive. Sign-in and sign-out events can
 * reassign the active player or send the menu back to the main screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Camera;
using Xen.Ex.Graphics2D;



namespace GameEngine
{
	public class MenuManager: GameObjectDrawable
	{
		public List<MenuScreen> ScreenList;
		/// <summary>
		/// Last element of ScreenList, or null when the stack is empty.
		/// </summary>
		public MenuScreen CurrentScreen
		{
			get {
				if(ScreenList.Count == 0) return null;
				else return ScreenList[ScreenList.Count-1];
			}
		}
		
		PlayerInformation _activePlayer;
		public PlayerInformation ActivePlayer
		{ 
			get { return _activePlayer; }
			// Setting the same player again does nothing. A new non-null player has its options
			// applied, and null just clears the field.
			set 
			{ 
				if(_activePlayer!=value) 
				{
					_activePlayer = value;
					if(_activePlayer!=null)
					{
						_activePlayer.Options.SetPlayerOptions();
					}
				}
			}
		}
		
		public MenuScreen QueuedScreen;
		public PlayerInformation QueuedPlayer;
		
		MenuTransitionType transitionType = MenuTransitionType.TransitionTo;
		
		
		public MenuLayout MenuLayout;
		
		public MenuManager()
		{
			ScreenList = new List<MenuScreen>();
			ActivePlayer = null;
			MenuLayout = new Menus.MenuLayouts.MenuLayoutScatteredColumnChips();
		}
		
		/// <summary>
		/// Must run before the first Update, because it puts the main menu on the stack and
		/// activates it. Most other members read CurrentScreen without a null check.
		/// </summary>
		public void Initialize()
		{
			MenuLayout.Initialise();
			
			ScreenList.Add(AllMenus.MainMenu);
			
			CurrentScreen.MenuState = MenuState.Active;			
			
			Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn +=
						 new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs>(SignedInGamerSignedIn);
			Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut +=
						 new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(SignedInGamerSignedOut);
		}
		
		//handle input events
		public void Up(PlayerInformation player)
		{
			// Main and unlock menus take input from any local player, and other screens only from
			// the player they were opened for. Post-game, unlock and credits screens get no move
			// sound.
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
				CurrentScreen.Up(player);

			if (CurrentScreen != AllMenus.PostGameMenu && CurrentScreen != AllMenus.UnlockMenu && CurrentScreen != AllMenus.CreditsMenu)
				Core.SoundEngine.PlaySound("MenuUp");
		}
		
		public void Down(PlayerInformation player)
		{
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
				CurrentScreen.Down(player);
			
		    if (CurrentScreen != AllMenus.PostGameMenu && CurrentScreen != AllMenus.UnlockMenu && CurrentScreen != AllMenus.CreditsMenu)
				Core.SoundEngine.PlaySound("MenuDown");
		}
		
		public void Left(PlayerInformation player)
		{
		    if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
				CurrentScreen.Left(player);
			
		}
		
		public void Right(PlayerInformation player)
		{
		    if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
				CurrentScreen.Right(player);
		}
		
		public void Accept(PlayerInformation player)
		{
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
				CurrentScreen.Accept(player);

		    // Transitions only apply in Update, so CurrentScreen is still the screen that handled
		    // Accept. The sound is skipped on credits and once Core reports it is disposed.
		    if (!Core.IsDisposed && CurrentScreen != AllMenus.CreditsMenu)
				Core.SoundEngine.PlaySound("MenuAccept");
		}
		
		public void Cancel(PlayerInformation player)
		{
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
			{
				CurrentScreen.Cancel(player);
			}
			
			// The cancel sound plays even when this player's input was ignored.
			Core.SoundEngine.PlaySound("MenuCancel");
		}
		
		public void PressedX(PlayerInformation player)
		{
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
			{
				CurrentScreen.PressedX(player);
			}
		}
		
		public void PressedY(PlayerInformation player)
		{
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
			{
				CurrentScreen.PressedY(player);
			}
		}
		
		public void OnAction(PlayerInformation player, MenuAction action)
		{
			if (CurrentScreen == AllMenus.MainMenu || CurrentScreen == AllMenus.UnlockMenu || player == CurrentScreen.activePlayer)
			{
				CurrentScreen.OnAction(player, action);
			}
		}
		
		void SignedInGamerSignedIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
		{
			// The lookup finds the player only if the session manager's SignedIn handler, which
			// adds it, ran first. .NET events call handlers in subscription order.
			PlayerSignedIn(Core.SessionManager.GetLocalPlayerByIndex(e.Gamer.PlayerIndex));
		}
		
		
		void SignedInGamerSignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
		{
			PlayerSignedOut(Core.SessionManager.GetLocalPlayerByIndex(e.Gamer.PlayerIndex));
		}
		
		public void PlayerSignedIn(PlayerInformation player_)
		{
			CurrentScreen.PlayerSignedIn(player_);
			
			// The first player to sign in while nobody is active becomes the active player.
			if(Core.MenuManager.ActivePlayer == null)
				Core.MenuManager.ActivePlayer = player_;
			
		}
		
		public void PlayerSignedOut(PlayerInformation player_)
		{
			// Only the player who owns the current screen matters, and never on the main menu.
			// That screen is told, and the menu returns to the main screen with no player.
			if(CurrentScreen.activePlayer == player_ && CurrentScreen != AllMenus.MainMenu)
			{
				CurrentScreen.PlayerSignedOut(player_);
				TransitionToMenu(AllMenus.MainMenu, null);
			}
		}
		
		//Menu change
		public void TransitionToMenu(MenuScreen menu_, PlayerInformation player_)
		{
			// The queued screen, player and type are applied by handleMenuTransitions once the
			// current screen's state is Inactive. A second call before then overwrites them.
			CurrentScreen.Leaving();
			QueuedScreen = menu_;
			QueuedPlayer = player_;
			transitionType = MenuTransitionType.TransitionTo;
		}
		
		

		public void AddOnTop(MenuScreen menu_, PlayerInformation player_)
		{
			CurrentScreen.Leaving();
			QueuedScreen = menu_;
			QueuedPlayer = player_;
			// Unlike TransitionToMenu, the default entry is chosen now rather than on arrival.
			menu_.SetDefaultSelectedEntry();
			transitionType = MenuTransitionType.AddOnTop;
		}


		public void RemoveFromTop()
		{
			// The bottom screen is never popped this way, so the stack keeps at least one screen.
			if (ScreenList.Count > 1)
			{
				CurrentScreen.Leaving();
				QueuedScreen = null;
				QueuedPlayer = null;
				transitionType = MenuTransitionType.RemoveFromTop;
			}
		}
		
		public override UpdateFrequency Update(UpdateState state)
		{
			//handle menu changes
			handleMenuTransitions(state);
			
			//handle input			
			if(Core.AllowInput)
			{
				handleInput(state);
			}
			
			//update all the menus
			foreach(MenuScreen menu in ScreenList) menu.Update(state);
			MenuLayout.Update(state);
			return Xen.UpdateFrequency.Normal;
		}
		
		void handleMenuTransitions(UpdateState state)
		{
			// TransitionTo replaces the whole stack and AddOnTop pushes onto it. RemoveFromTop
			// pops and re-enters the revealed screen with that screen's own player, leaving
			// ActivePlayer unchanged.
			if(CurrentScreen.MenuState == MenuState.Inactive)
			{
				
			
				switch(transitionType)
				{
					case MenuTransitionType.TransitionTo:
						ScreenList.Clear(); 
						QueuedScreen.Entering(QueuedPlayer);
						QueuedScreen.SetDefaultSelectedEntry();
						ScreenList.Add(QueuedScreen);
						ActivePlayer = QueuedPlayer;
						QueuedScreen = null;
						QueuedPlayer = null;
						break;
					case MenuTransitionType.AddOnTop:
						QueuedScreen.Entering(QueuedPlayer);
						ScreenList.Add(QueuedScreen);	
						ActivePlayer = QueuedPlayer;
						QueuedScreen = null;
						QueuedPlayer = null;
						break;
					case MenuTransitionType.RemoveFromTop:
						ScreenList.RemoveAt(ScreenList.Count-1);
						CurrentScreen.Entering(CurrentScreen.activePlayer);
						break;
				}
			}
			
		}
		
		void handleInput(UpdateState state)
		{
			// Input waits while the top screen is exiting or inactive.
			if(CurrentScreen.MenuState == MenuState.Inactive || CurrentScreen.MenuState == MenuState.Exiting) return;

			// Outside the main and unlock menus an active player is expected. Once that player
			// signs out (SessionManager clears IsSignedIn), the menu falls back to the main
			// screen.
			if(CurrentScreen!=AllMenus.MainMenu && CurrentScreen!=AllMenus.UnlockMenu && !_activePlayer.IsSignedIn)//ensure correct player
			{
				TransitionToMenu(AllMenus.MainMenu, null);//forces transition to the main menu as the signed in player is not present.
			}
			
			Xen.Input.State.InputState input;
			
			foreach(PlayerInformation player in Core.SessionManager.LocalPlayers)
			{
				input = state.PlayerInput[player.PlayerIndex].InputState;
				
				// The else-if chain lets each player trigger at most one action per frame, in the
				// order A, B, up, down, right, left, X, Y. Directions repeat while held, with both
				// timing arguments at 0.33 s.
				if(input.Buttons.A.OnPressed) Accept(player);
				else if(input.Buttons.B.OnPressed) Cancel(player);
				
				else if(( input.Buttons.DpadUp.OnPressedRepeats(0.33f, 0.33f) )||( input.Buttons.LeftStickUp.OnPressedRepeats(0.33f, 0.33f))) Up(player);
				else if(( input.Buttons.DpadDown.OnPressedRepeats(0.33f, 0.33f) )||( input.Buttons.LeftStickDown.OnPressedRepeats(0.33f,0.33f))) Down(player);
				else if(( input.Buttons.DpadRight.OnPressedRepeats(0.33f, 0.33f) )||( input.Buttons.LeftStickRight.OnPressedRepeats(0.33f, 0.33f))) Right(player);
				else if(( input.Buttons.DpadLeft.OnPressedRepeats(0.33f, 0.33f) )||( input.Buttons.LeftStickLeft.OnPressedRepeats(0.33f, 0.33f))) Left(player);
				
				//third button functions			
				else if(input.Buttons.X.OnPressed) PressedX(player);
				else if(input.Buttons.Y.OnPressed) PressedY(player);
			}

		}
		
		// drawing
	    public override void PreDraw(FrameState state)
	    {
			foreach(MenuScreen menu in ScreenList)
				menu.PreDraw(state);
			MenuLayout.PreDraw(state);
	    }
	
	    public override void Draw(DrawState state)
	    {
			// The layout is drawn first, then the screens from the bottom of the stack to the top,
			// each only if it passes its own cull test.
			MenuLayout.Draw(state);			
			foreach(MenuScreen menu in ScreenList)
			{
				if(menu.CullTest(state))
				{
					menu.Draw(state);
				}						
			}
	    }
		
	    public override bool CullTest(ICuller culler)
	    {
	        return IsVisible;
	    }
	}
}
