/*
 * Holds a list of menu entries with one selected index and routes directional and accept input to
 * that entry. It also runs a timed fade state machine. Entering and Leaving reset stateTimer, and
 * updateMenuState turns Entering into Active and Exiting into Inactive once the timer passes the
 * matching duration. Each Update advances that state first, then every entry, then eases a
 * selection frame toward the selected entry's text. Entries read MenuState, stateTimer and the
 * durations to fade their own alpha.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;


using Xen;
using Xen.Ex.Graphics;
using Xen.Graphics;
using GameEngine.HUD;

namespace GameEngine
{
    public class MenuScreen : IDraw, ICullable, IUpdate
    {
        public string Name;

        public MenuState MenuState;

        /// <summary>
        /// The setter wraps out-of-range values and moves the Selected flag. It clears the old
        /// entry's flag, stores the index, then sets the new one. For example, with 3 entries, 0
        /// minus 1 becomes 2 and 2 plus 1 becomes 0. With an empty list, assignments are ignored.
        /// </summary>
        protected int SelectedEntryIndex
        {
            get
            {
                return selectedEntryIndex;
            }
            set
            {
                // only do something if the list of entries was set
                if (EntryList.Count > 0)
                {
                    // check if a earlier selected entry already exists
                    if (SelectedEntry != null)
                    {
                        // deselect the old selected entry
                        SelectedEntry.Selected = false;
                    }

                    selectedEntryIndex = value;

                    if (selectedEntryIndex < 0)
                        selectedEntryIndex = EntryList.Count - 1;

                    else if (selectedEntryIndex >= EntryList.Count)
                        selectedEntryIndex = 0;

                    SelectedEntry.Selected = true;
                }
            }
        }
        private int selectedEntryIndex;

        public MenuEntry SelectedEntry
        {
            get
            {
                // Null when the index is past the end of the list, as with an empty list and the
                // default index 0; callers check EntryList.Count or null first.
                if (SelectedEntryIndex >= EntryList.Count)
                    return null;

                return EntryList[SelectedEntryIndex];
            }
        }

		  public List<MenuEntry> EntryList;

        public PlayerInformation activePlayer;

        /// <summary>
        /// Seconds since the last Entering or Leaving call, accumulated in updateMenuState.
        /// </summary>
        public float stateTimer;

        /// <summary>
        /// Fade durations in seconds; entries divide stateTimer by them to scale their alpha.
        /// </summary>
        public float timeEntering = 0.4f;

        public float timeExiting = 0.3f;

		  public HudFrameComponent _selectionFrame;

		  public Vector2 _selectionSize;

		  public Vector2 _selectionPosition;

        public MenuScreen(string Name_)
        {
            Name = Name_;

            EntryList = new List<MenuEntry>();
            // Has no effect here because the list is still empty; ReMatchMenu, for one, adds its
            // entries in Initiallize.
            SelectedEntryIndex = 0;
            MenuState = MenuState.Inactive;

				_selectionPosition = Vector2.Zero;
				_selectionSize = Vector2.Zero;
										  
				_selectionFrame = new HudFrameComponent( _selectionPosition,
																0f,
																_selectionSize,
																AnchorPoint.BottomLeft,
																Core.MenuGraphics.SelectedTextColor.ToVector4(),
																Core.GameEngine.Content,
																"Frames/leNormelFrame",
																new Vector2( .165f, 0.08f ) );


				// Starts fully transparent; UpdateFrame overwrites the color once an entry is
				// selected.
				_selectionFrame.Color.W = 0.0f;
        }

        #region Abstract Methods

        /// <summary>
        /// Initializes the menu
        /// </summary>
        public virtual void Initiallize()
        {
            // set the initially selected entry
            if (SelectedEntry != null)
                SelectedEntry.Selected = true;
        }

        public virtual void Up(PlayerInformation player)
        {
            if (EntryList.Count == 0)
                return;

            // The do-while steps at least once and keeps stepping past non-selectable entries.
            // entriesLeft caps it at one full cycle, so if none are selectable it stops after
            // Count steps. For example, with 3 entries and index 1 disabled, Up from 2 visits 1
            // and then stops at 0.
            int entriesLeft = EntryList.Count;
            do
            {
                SelectedEntryIndex--;
            }
            while (!SelectedEntry.Selectable && --entriesLeft > 0);
        }

        public virtual void Down(PlayerInformation palyer)
        {
            if (EntryList.Count == 0)
                return;

            int entriesLeft = EntryList.Count;
            do
            {
                SelectedEntryIndex++;
            }
            while (!SelectedEntry.Selectable && --entriesLeft > 0);
        }

        /// <summary>
        /// This overload handles player input; the parameterless Left below is the fade-state
        /// transition.
        /// </summary>
        public virtual void Left(PlayerInformation player)
        {
            if (EntryList.Count != 0)
            {
                SelectedEntry.OnLeft();
            }
        }

        public virtual void Right(PlayerInformation player)
        {
            if (EntryList.Count != 0)
            {
                SelectedEntry.OnRight();
            }
        }

        public virtual void Accept(PlayerInformation player)
        {
            // default: simple forward the input to the currently selected entry
            if (EntryList.Count != 0)
            {
                SelectedEntry.OnSelect();
            }
        }

        /// <summary>
        /// Pops the top menu at once, without waiting for the exit fade.
        /// </summary>
        public virtual void Cancel(PlayerInformation playerID_)
        {
            // remember: this wont work for fadable menus, because the fadeback would take to long
            // until the fadeback process really has finished, the menu will be void
            Core.MenuManager.RemoveFromTop();
        }

        public virtual void PressedX(PlayerInformation playerInformation)
        {
        }

        public virtual void PressedY(PlayerInformation playerInformation)
        {
        }

        /// <summary>
        /// A generic, new <see cref="GameEngine.MenuAction">MenuAction</see>.
        /// </summary>
        /// <param name="action">The action.</param>
        public virtual void OnAction(PlayerInformation player, MenuAction action)
        {
            // Unlike the Up and Down methods, these cases move one step without skipping
            // non-selectable entries.
            switch (action)
            {
                // switch to previous menu item
                case MenuAction.Up:
                    SelectedEntryIndex--;
                    break;
                // switch to next menu item
                case MenuAction.Down:
                    SelectedEntryIndex++;
                    break;
                // increase
                case MenuAction.Right:
                    if (EntryList.Count != 0)
                    {
                        SelectedEntry.OnRight();
                    }
                    break;
                // decrease
                case MenuAction.Left:
                    if (EntryList.Count != 0)
                    {
                        SelectedEntry.OnLeft();
                    }
                    break;
                // forward to selected meanu entry
                case MenuAction.Accept:
                    if (EntryList.Count != 0)
                    {
                        SelectedEntry.OnSelect();
                    }
                    break;
                // close this menu
                case MenuAction.Cancel:
                    Core.MenuManager.RemoveFromTop();
                    break;
            }
        }

        public virtual void PlayerSignedIn(PlayerInformation player_)
        {
        }

        public virtual void PlayerSignedOut(PlayerInformation player_)
        {
        }

        /// <summary>
        /// Records who opened the menu, restarts the fade timer, and picks a layout config by
        /// comparing this screen with the shared AllMenus instances. The options menu gets config 0
        /// only outside low resolution; otherwise it falls through to config 4.
        /// </summary>
        public virtual void Entering(PlayerInformation player_)
        {
            activePlayer = player_;

            MenuState = MenuState.Entering;

            stateTimer = 0.0f;

            if ((Equals(AllMenus.OptionsMenu) && !Core.GraphicsEngine.IsLowResolution) || Equals(AllMenus.ControllerLayoutMenu))
            {
                Core.MenuManager.MenuLayout.setIndexedLayoutConfig(0);
            }
            else if (Equals(AllMenus.CreditsMenu))
            {
                Core.MenuManager.MenuLayout.setIndexedLayoutConfig(1);
            }
            else if (Equals(AllMenus.UnlockMenu))
            {
                Core.MenuManager.MenuLayout.setIndexedLayoutConfig(2);
            }
            else if (Equals(AllMenus.MusicMenu))
            {
                Core.MenuManager.MenuLayout.setIndexedLayoutConfig(3);
            }
            else
            {
                Core.MenuManager.MenuLayout.setIndexedLayoutConfig(4);
            }
        }

        public virtual void Entered()
        {
            MenuState = MenuState.Active;
        }

        /// <summary>
        /// Restarting stateTimer makes entries fade from full alpha toward zero over timeExiting.
        /// </summary>
        public virtual void Leaving()
        {
            MenuState = MenuState.Exiting;

            stateTimer = 0.0f;
        }

        public virtual void Left()
        {
            MenuState = MenuState.Inactive;
        }

        #endregion

        #region Update + Draw

		  /// <summary>
		  /// Menu state advances before the entries so they fade with this frame's timer, and the
		  /// frame is eased after them so it tracks their updated text positions.
		  /// </summary>
		  public virtual UpdateFrequency Update( UpdateState state )
        {
            updateMenuState(state);

				foreach( MenuEntry entry in EntryList )
				{
					entry.Update( state );
				}

				UpdateFrame( state );

				_selectionFrame.Update( state );

				return UpdateFrequency.Medium;
		  }

		  /// <summary>
		  /// Converts the selected text's size to normalized units and moves its anchor to the
		  /// centre, which gives the target point for the frame.
		  /// </summary>
		  private void UpdateFrame( UpdateState state )
		  {
				if( SelectedEntry == null )
					 return;

				Vector2 menuPointSize = SelectedEntry._entryText.Size;
				menuPointSize = Core.GraphicsEngine.NormalizeScreenSize( ref menuPointSize );

				Vector2 result;
				AnchorSystem.ChangeAnchorPoint( SelectedEntry._entryText.Anchor,
														  AnchorPoint.Center,
														  SelectedEntry._entryText.Position,
														  out result,
														  SelectedEntry._entryText.Rotation,
														  menuPointSize );


				float amount = 15f;

				// The easing fraction scales with frame time. For example, 1/60 s gives 0.25,
				// which SmoothStep turns into about 0.16 of the remaining distance per update.
				float value = state.DeltaTimeSeconds * amount;

				Vector2 outt;
				Vector2.SmoothStep( ref _selectionPosition, ref result, value, out outt );

				_selectionFrame.Position = outt;
				_selectionPosition = _selectionFrame.Position;



				_selectionSize = SelectedEntry._entryText.Size;
				_selectionSize = Core.GraphicsEngine.NormalizeScreenSize( ref _selectionSize ) + new Vector2( 0.08f, 0.006f * Core.GraphicsEngine.AspectRatio );

				// Width changes by twice the signed horizontal gap between the eased and target
				// positions, so the frame stretches or narrows while it lags behind the text.
				float difference = outt.X - result.X;
				_selectionSize.X += 2 * difference;

				_selectionFrame.SetSize( _selectionSize );

				_selectionFrame.Color = Core.MenuGraphics.SelectedTextColor.ToVector4();
		  }

        /// <summary>
        /// Updates the menu state.
        /// </summary>
        /// <param name="state">The update state.</param>
        private void updateMenuState(UpdateState state)
        {
            // A transition fires on the first update after the timer passes its duration, since
            // the check is strictly greater than.
            stateTimer += state.DeltaTimeSeconds;

            switch (MenuState)
            {
                case MenuState.Entering:
                    if (stateTimer > timeEntering)
                    {
                        Entered();
                    }
                    break;

                case MenuState.Exiting:
                    if (stateTimer > timeExiting)
                    {
                        Left();
                    }
                    break;
            }
        }

		  public virtual void PreDraw( FrameState state )
		  {
				// Inactive and Done menus skip drawing, though Update still runs their entries.
				if( MenuState == MenuState.Inactive || MenuState == MenuState.Done )
					 return;

				foreach( MenuEntry entry in EntryList )
					 entry.PreDraw( state );
		  }

		  public virtual void Draw( DrawState state )
		  {
				if( MenuState == MenuState.Inactive || MenuState == MenuState.Done )
					 return;

				foreach( MenuEntry entry in EntryList )
					 entry.Draw( state );
		  }

		  #endregion

		  #region ICullable Members

		  public bool CullTest( ICuller culler )
		  {
				return true;
		  }

		  #endregion

		  /// <summary>
		  /// Selects index 0 first, which also clears the old selection, then moves to the first
		  /// selectable entry; if none is selectable, index 0 stays selected.
		  /// </summary>
		  public virtual void SetDefaultSelectedEntry()
		  {
				if( EntryList != null && EntryList.Count > 0 )
				{
					SelectedEntryIndex = 0;

					for( int i = 0; i < EntryList.Count; i++ )
					{
						if( EntryList[ i ].Selectable )
						{
							SelectedEntryIndex = i;
							break;
						}
					}
				}
		  }
    }
}
