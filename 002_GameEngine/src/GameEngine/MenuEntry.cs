/*
 * Renders and animates one menu line. Each Update copies the owner menu's fade state and the
 * entry's selection flags into the text color, scale and rotation. It then sizes, positions and
 * tints a frame behind the text from that result. Subclasses react to input through OnSelect,
 * OnLeft and OnRight, which the owning MenuScreen forwards to its selected entry. Text and frame
 * are drawn only while _colorAlphaModulator is non-zero, with the frame first so the text sits on
 * top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using GameEngine.HUD;

namespace GameEngine
{
    public abstract class MenuEntry : IDraw, ICullable, IUpdate
    {
		  /// <summary>
		  /// Bounds for _frameTransparencyProgress: selected entries ramp toward 1.0 and others
		  /// fall back to 0.7, and the 0.3 gap between them also normalizes the frame color blend.
		  /// </summary>
		  private const float FrameMaxTransparency = 1.0f;
		  private const float FrameMinTransparency = 0.7f;

        #region Public / Protected Variables

        public string Name;

        /// <summary>
        /// The text which is rendered of the menu entry.
        /// </summary>
        public string TextToDraw;

        /// <summary>
        /// The point in the middle of that text. All transformations are done around that origin.
        /// </summary>
        public Vector2 TextOrigin;

        /// <summary>
        /// if false, OnSelect is not executed - textcolor is considered disabled
        /// </summary>
        public bool Selectable;

        /// <summary>
        /// if selected, text will be highlighted
        /// </summary>
        public bool Selected;

        public Vector2 Position;
        
        public Color DefaultColor;
        public Color SelectedColor;
        public Color DisabledColor;

        public int EntryPositionIndex;

        public MenuScreen OwnerMenu;

		  public SuperSpriteText _entryText;

		  public HudFrameComponent _entryFrame;
        #endregion

        #region Various Fields

        public bool UseAutoPositioning;
		  #endregion

		  private Vector2 _frameSize;
		  private Vector2 _framePosition;

		  private Color _currentColor;
		  private float _frameTransparencyProgress;

        #region Constructors / Deconstructor

        public MenuEntry( MenuScreen ownerMenu )
            : this( ownerMenu, string.Empty, Vector2.Zero )
        {
        }
        
        /// <summary>
        /// Takes its three colors from the shared menu graphics, so entries built this way look
        /// alike.
        /// </summary>
        public MenuEntry( MenuScreen ownerMenu, string name, Vector2 position )
            : this( ownerMenu, name, position, Core.MenuGraphics.TextColor, Core.MenuGraphics.SelectedTextColor, Core.MenuGraphics.DisabledTextColor )
        {
        }
        
        /// <summary>
        /// Extra alpha factor applied after the fade; at exactly 0, Draw skips both the text and
        /// the frame.
        /// </summary>
        public float _colorAlphaModulator = 1.0f;

        public MenuEntry( MenuScreen ownerMenu, string name, Vector2 position, Color defaultColor, Color selectedColor, Color disabledColor)
        {
            DefaultColor = defaultColor;
            SelectedColor = selectedColor;
            DisabledColor = disabledColor;

            Selectable = true;

            Selected = false;

            OwnerMenu = ownerMenu;

				// The name is lowercased before it becomes the drawn text, e.g. "Next Match" is
				// shown as "next match".
				Name = MenuStringManager.StringProcess( name );

            UseAutoPositioning = false;

				Position = position;
            // A zero position switches on auto-layout. The index is the owner's entry count at
            // construction, so the entry must be built before it is added to the list. For
            // example, an entry built while the list holds two entries gets index 2.
            if (position == Vector2.Zero)
            {
                UseAutoPositioning = true;

                EntryPositionIndex = OwnerMenu.EntryList.Count;
					 Position = Core.MenuManager.MenuLayout.getEntryPosition(EntryPositionIndex);
            }

				TextToDraw = Name;
				TextOrigin = Vector2.Zero;
				_entryText = new SuperSpriteText( TextToDraw, Core.MenuGraphics.MenuResolution, Core.GameEngine.Content );

				// Initial frame size in normalized screen units; FrameUpdate recomputes it on
				// every update.
				_frameSize = _entryText.Size;
				_frameSize = Core.GraphicsEngine.NormalizeScreenSize( ref _frameSize );

				_entryFrame = new HudFrameComponent( _entryText.Position,
															0f,
															_frameSize,
															AnchorPoint.BottomLeft,
															Core.GraphicsEngine.ColorTheme.HudAnnounceStripeColor.ToVector4(),
															Core.GameEngine.Content,
															( Core.GraphicsEngine.IsLowResolution ? "Frames/leNormelFrame2" : "Frames/leNormelFrame" ),
															new Vector2( 0.35f, 0f ) );

				_entryFrame.Transparency = FrameMinTransparency;

				
        }
        #endregion

        #region Abstract Methods

        public virtual void OnSelect()
        {
        }

        public virtual void OnRight()
        {
        }

        public virtual void OnLeft()
        {
        }
        #endregion

        #region Update + Draw
        /// <summary>
        /// Order matters: EntryUpdate sets _currentColor and the text position that FrameUpdate
        /// reads, and the frame updates only after its size, position and color are set.
        /// </summary>
        public virtual UpdateFrequency Update( UpdateState state )
        {
			  _entryText.Update( state );

			  EntryUpdate();

			  FrameUpdate( _currentColor );
			  _entryFrame.Update( state );

			  return UpdateFrequency.Medium;
		  }

		  public virtual void PreDraw(FrameState state)
        {
			  _entryText.PreDraw( state );
		  }

		  private void EntryUpdate()
		  {
				if( UseAutoPositioning )
				{
					 Core.MenuManager.MenuLayout.updateEntryStyle( this );
				}

				// Color precedence: disabled overrides default, and selected overrides both, so a
				// selected entry that is not selectable still shows the selected color.
				_currentColor = DefaultColor;
				float textScale = Core.MenuGraphics.TextScale;
				float textRotation = 0.0f;

				Vector2 temp = TextOrigin;

				if( !Selectable )
				{
					 _currentColor = DisabledColor;
				}

				if( Selected )
				{
					 _currentColor = SelectedColor;

					 textScale = Core.MenuGraphics.SelectedTextScale;
					 textRotation = Core.MenuGraphics.SelectedTextRotation;

					 temp.X = TextOrigin.X - 0.1f;
				}

				// During fades, alpha follows the owner's timer. For example, with stateTimer 0.2
				// of a timeEntering of 0.4, an alpha of 255 becomes 127. Exiting uses the
				// complement.
				if( OwnerMenu.MenuState == MenuState.Entering )
				{
					 float intermediate = OwnerMenu.stateTimer / OwnerMenu.timeEntering;
					 _currentColor.A = (byte)( _currentColor.A * intermediate );
				}
				else if( OwnerMenu.MenuState == MenuState.Exiting )
				{
					 float intermediate = OwnerMenu.stateTimer / OwnerMenu.timeExiting;
					 _currentColor.A = (byte)( _currentColor.A * ( 1-intermediate ) );
				}

				// Applied last, so the modulator scales whatever alpha the fade left.
				_currentColor.A = (byte)( _currentColor.A * _colorAlphaModulator );

				_entryText.Rotation = textRotation;
				_entryText.Color = _currentColor;
				_entryText.Scale = new Vector2( textScale );
				_entryText.Position = Position;
		  }

		  private void FrameUpdate( Color textColor )
		  {
				// Width is floored at 250 units before normalization so short labels still get a
				// wide frame; the height is then cut to 80% and fixed padding is added.
				_frameSize = _entryText.Size;

				if( _frameSize.X < 250.0f )
					 _frameSize.X = 250.0f;

				Vector2 temp = new Vector2( _frameSize.X, _frameSize.Y );

				_frameSize *= new Vector2( 1.0f, 0.8f );
				_frameSize = Core.GraphicsEngine.NormalizeScreenSize( ref _frameSize ) + new Vector2( 0.08f, 0.006f * Core.GraphicsEngine.AspectRatio );
				_entryFrame.SetSize( _frameSize );

				// The frame is placed at the text's centre, which is computed from the clamped but
				// unshrunk size held in temp.
				Vector2 menuPointSize = temp;
				menuPointSize = Core.GraphicsEngine.NormalizeScreenSize( ref menuPointSize );
				AnchorSystem.ChangeAnchorPoint( _entryText.Anchor,
														  AnchorPoint.Center,
														  _entryText.Position,
														  out _framePosition,
														  _entryText.Rotation,
														  menuPointSize );

				_entryFrame.Position = _framePosition;

				// Progress moves about 0.083 per update and is clamped to the bounds. From 0.7, a
				// newly selected entry hits 1.0 on its fourth update (0.7 + 4 × 0.0829 ≈ 1.03,
				// clamped). The field starts at 0, and the first unselected update lifts it to
				// 0.7.
				if( Selected )
				{
					 _frameTransparencyProgress += 0.0829f;

					 if( _frameTransparencyProgress > FrameMaxTransparency )
						  _frameTransparencyProgress = FrameMaxTransparency;
				}
				else if( !Selected )
				{
					 _frameTransparencyProgress -= 0.0821f;

					 if( _frameTransparencyProgress < FrameMinTransparency )
						  _frameTransparencyProgress = FrameMinTransparency;
				}


				Vector4 toggetherColor = ( Core.GraphicsEngine.IsLowResolution ? ( Color.CornflowerBlue.ToVector4() * 0.95f ) : ( Color.CornflowerBlue.ToVector4() * 0.75f ) );


				Vector4 secondColor = ( Core.GraphicsEngine.IsLowResolution ? ( Core.GraphicsEngine.ColorTheme.HudAnnounceStripeColor.ToVector4() * new Vector4( 0.05f, 0.05f, 0.8f, 1.0f ) ) : Core.GraphicsEngine.ColorTheme.HudAnnounceStripeColor.ToVector4() );

				if( !Core.GraphicsEngine.IsLowResolution )
					 secondColor.W = 0.97f;

				// The blend amount maps progress 0.7 to 1.0 onto 0 to 1, so the frame shifts from
				// the blue tint to the stripe color as selection settles.
				_entryFrame.Color = Vector4.SmoothStep( toggetherColor,
																  secondColor,
																   ( _frameTransparencyProgress - FrameMinTransparency ) / ( 0.3f ) );

				// Multiplying by the text's alpha makes the frame fade in and out together with
				// the menu.
				_entryFrame.Transparency = _frameTransparencyProgress * _currentColor.ToVector4().W;
		  }

		  #endregion

		  #region IDraw Members

		  public virtual void Draw( DrawState state )
		  {
				if( _colorAlphaModulator == 0 )
					 return;

				if( _entryFrame.IsVisible )
					 _entryFrame.Draw( state );

				_entryText.Draw( state );
		  }

		  #endregion
		  #region ICullable Members

		  /// <summary>
		  /// Entries are never culled.
		  /// </summary>
		  public bool CullTest( ICuller culler )
		  {
				return true;
		  }

		  #endregion
	 }
}
