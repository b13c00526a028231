// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox sign-in and marketplace),
// which MonoGame does not have. It is plain: ShowSignIn signs in one local profile, the Guide is never
// on screen, and the marketplace sells nothing, so the game stays a trial unless a test's own call
// sets SimulateTrialMode to false.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		static bool _signInRequested;

		/// <summary>As in XNA without a licence, IsTrialMode answers this; an unpaid game is a trial.</summary>
		public static bool SimulateTrialMode { get; set; } = true;

		public static bool IsTrialMode { get { return SimulateTrialMode; } }

		/// <summary>No system interface is ever shown.</summary>
		public static bool IsVisible { get { return false; } }

		/// <summary>Asks for a profile; it is signed in on the next dispatcher update.</summary>
		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			_signInRequested = true;
		}

		/// <summary>The marketplace buys nothing.</summary>
		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		internal static bool TakeSignInRequest()
		{
			bool requested = _signInRequested;
			_signInRequested = false;
			return requested;
		}
	}

	public static class GamerServicesDispatcher
	{
		/// <summary>Starts gamer services for a game: no profile is signed in and nobody listens yet.</summary>
		public static void Initialize(IServiceProvider services)
		{
			Guide.TakeSignInRequest();
			Gamer.SignedIn.Clear();
			SignedInGamer.RemoveListeners();
		}

		/// <summary>Signs in the local profile when one was asked for.</summary>
		public static void Update()
		{
			if (Guide.TakeSignInRequest())
			{
				foreach (PlayerIndex index in new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
				{
					if (Gamer.SignedInGamers[index] == null)
					{
						SignedInGamer.SignIn(new SignedInGamer(index, "Player " + ((int)index + 1)));
						break;
					}
				}
			}
		}
	}

	public class GamerPrivileges
	{
		public bool AllowPurchaseContent { get { return true; } }
	}

	public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
	{
		internal SignedInGamerCollection(IList<SignedInGamer> list)
			: base(list)
		{
		}

		public SignedInGamer this[PlayerIndex index]
		{
			get
			{
				foreach (SignedInGamer gamer in this)
					if (gamer.PlayerIndex == index)
						return gamer;
				return null;
			}
		}
	}

	public abstract class Gamer
	{
		internal static readonly List<SignedInGamer> SignedIn = new List<SignedInGamer>();

		public static SignedInGamerCollection SignedInGamers { get { return new SignedInGamerCollection(SignedIn); } }

		public string Gamertag { get; protected set; }
		public object Tag { get; set; }
	}

	public class SignedInEventArgs : EventArgs
	{
		public SignedInEventArgs(SignedInGamer gamer)
		{
			Gamer = gamer;
		}

		public SignedInGamer Gamer { get; private set; }
	}

	public class SignedOutEventArgs : EventArgs
	{
		public SignedOutEventArgs(SignedInGamer gamer)
		{
			Gamer = gamer;
		}

		public SignedInGamer Gamer { get; private set; }
	}

	public class SignedInGamer : Gamer
	{
		internal SignedInGamer(PlayerIndex index, string gamertag)
		{
			PlayerIndex = index;
			Gamertag = gamertag;
			Privileges = new GamerPrivileges();
		}

		public PlayerIndex PlayerIndex { get; private set; }
		public GamerPrivileges Privileges { get; private set; }

		public static new event EventHandler<SignedInEventArgs> SignedIn;
		public static event EventHandler<SignedOutEventArgs> SignedOut;

		internal static void RemoveListeners()
		{
			SignedIn = null;
			SignedOut = null;
		}

		internal static void SignIn(SignedInGamer gamer)
		{
			Gamer.SignedIn.Add(gamer);
			if (SignedIn != null)
				SignedIn(null, new SignedInEventArgs(gamer));
		}

	}
}

namespace Microsoft.Xna.Framework.Media
{
	/// <summary>
	/// The console's user media library (its playlists) is a device this machine does not have:
	/// MonoGame's local library is shown with no playlists and no songs.
	/// </summary>
	public static class UserMediaLibrary
	{
		extension(MediaLibrary library)
		{
			public PlaylistCollection Playlists { get { return new PlaylistCollection(); } }
		}

		extension(Playlist playlist)
		{
			public SongCollection Songs { get { return SongCollection.Empty; } }
		}
	}
}
