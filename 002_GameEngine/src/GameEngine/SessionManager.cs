/*
 * Tracks signed-in local players by listening to the gamer services sign-in and sign-out events.
 * It creates a PlayerInformation on sign-in and removes it on sign-out, telling the storage
 * manager about each. Lookups by index or gamer tag return the first match or null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using Xen;
using Xen.Input;

namespace GameEngine
{
	public class SessionManager
	{
		public readonly List<PlayerInformation> LocalPlayers;
		
		public SessionManager()
		{
			
			// The capacity of 4 only presizes the list and does not cap how many players are
			// added.
			LocalPlayers = new List<PlayerInformation>(4);
			
			
			Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn +=
						 new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs>(GamerSignedIn);
			Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut +=
						 new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(GamerSignedOut);
		}
		
		void GamerSignedIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
		{
			PlayerInformation player = new PlayerInformation(e.Gamer);
			LocalPlayers.Add(player);
			
			//will add this player to the current menu if appropriate. (through events called later)
			
			Core.StorageManager.PlayerSignedIn(player.PlayerIndex);
		}

		void GamerSignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
		{
			PlayerInformation player = GetLocalPlayerByIndex(e.Gamer.PlayerIndex);
			// The flag is cleared before removal, so any other holder of this object, such as the
			// menu manager's active player, sees the sign-out.
			player.IsSignedIn = false;
			Core.StorageManager.PlayerSignedOut(e.Gamer.PlayerIndex);
			LocalPlayers.Remove(player);
		}
		
		
		public PlayerInformation GetCurrentActivePlayer()
		{
			// Delegates to the menu manager, and is null when no player is active.
			return Core.MenuManager.ActivePlayer;
		}
		
		
		public PlayerInformation GetLocalPlayerByIndex(PlayerIndex playerIndex)
		{
			foreach(PlayerInformation player in LocalPlayers)
				if(player.PlayerIndex==playerIndex) return player;
			
			return null;
		}
		
		public PlayerInformation GetLocalPlayerByGamerTag(string gamerTag)
		{
			foreach(PlayerInformation player in LocalPlayers)
				if(player.GamerTag==gamerTag) return player;
			
			return null;
		}

	}
}
