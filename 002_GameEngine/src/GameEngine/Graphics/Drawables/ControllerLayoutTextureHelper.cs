/*
 * Renders a controller layout picture into an offscreen texture. The constructor builds one black
 * text sprite per control, each with its own string, anchor and position. LoadContent loads the
 * background image and adds it and then every sprite to the draw target, and PreDraw prepares the
 * sprites and renders the target. Other code reads the picture through GetTexture, so LoadContent
 * must run before PreDraw, and PreDraw must run before the texture holds the layout. Draw does
 * nothing because all drawing goes into the texture.
 */
using System;
using System.Collections.Generic;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xen.Camera;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics;

namespace GameEngine.Graphics.Drawables
{
	public class ControllerLayoutTextureHelper : GameObjectDrawable2D
	{
		/// <summary>
		/// Offscreen target that holds the background and the text sprites once LoadContent has
		/// added them; it is null after Dispose.
		/// </summary>
		private DrawTargetTexture2D _drawTarget;
		private TexturedElement _backTexture;
		/// <summary>
		/// Size of the target in pixels, truncated to int when the target is created.
		/// </summary>
		private Vector2 _drawSize;
		private Vector2 _stringScale;

		// text strings for controller layout menu
		private string aString = "hold piece";
		/// <summary>
		/// Each control has a string, a position and an anchor; positions are numbers between 0 and
		/// 1, passed unchanged to the sprite's Position.
		/// </summary>
		private Vector2 aPos = new Vector2(0.786f, 0.3666f);
		private AnchorPoint aAnchor = AnchorPoint.Left;

		private string bString = "solution";
		private Vector2 bPos = new Vector2(0.786f, 0.4960f);
		private AnchorPoint bAnchor = AnchorPoint.Left;

		private string xString = "flip puzzle";
		private Vector2 xPos = new Vector2(0.702f, 0.166f);
		private AnchorPoint xAnchor = AnchorPoint.TopLeft;

		private string yString = "hint";
		private Vector2 yPos = new Vector2(0.786f, 0.638f);
		private AnchorPoint yAnchor = AnchorPoint.Left;

		private string backString = "next song" + System.Environment.NewLine + "next playlist (hold)";
		private Vector2 backPos = new Vector2(0.354f, 0.851f);
		private AnchorPoint backAnchor = AnchorPoint.BottomRight;

		private string startString = "pause game";
		private Vector2 startPos = new Vector2(0.554f, 0.851f);
		private AnchorPoint startAnchor = AnchorPoint.Bottom;

		/// <summary>
		/// The DPad and both trigger entries hold a single space at the zero position, so their
		/// sprites show no visible text.
		/// </summary>
		private string dpadString = @" ";
		private Vector2 dpadPos = Vector2.Zero;
		private AnchorPoint dpadAnchor = AnchorPoint.Right;

		private string leftStickString = "move";
		private Vector2 leftStickPos = new Vector2(0.194f, 0.346f);
		private AnchorPoint leftStickAnchor = AnchorPoint.Right;

		private string rightStickString = "flip piece";
		private Vector2 rightStickPos = new Vector2(0.569f, 0.166f);
		private AnchorPoint rightStickAnchor = AnchorPoint.Top;

		private string leftShoulderString = "selection size";
		private Vector2 leftShoulderPos = new Vector2(0.194f, 0.6900f);
		private AnchorPoint leftShoulderAnchor = AnchorPoint.Right;

		private string rightShoulderString = "selection size";
		private Vector2 rightShoulderPos = new Vector2(0.786f, 0.813f);
		private AnchorPoint rightShoulderAnchor = AnchorPoint.BottomLeft;

		private string leftTriggerString = " ";
		private Vector2 leftTriggerPos = new Vector2();
		private AnchorPoint leftTriggerAnchor = AnchorPoint.Left;

		private string rightTriggerString = " ";
		private Vector2 rightTriggerPos = new Vector2();
		private AnchorPoint rightTriggerAnchor = AnchorPoint.Left;

		// list of strings
		private readonly List<SuperSpriteText> _textList;
		
		/// <summary>
		/// Reads Core.GraphicsEngine and Core.GameEngine.Content, so both must exist before this is
		/// constructed. On a screen that is not low resolution, say 1280 by 720, the target is 640
		/// by 360 and text is scaled by 0.72. On a low-resolution screen the target is 0.8 of the
		/// screen size and text is scaled by 0.94.
		/// </summary>
		public ControllerLayoutTextureHelper()
		{
			// set scales according to output device
			_stringScale = Core.GraphicsEngine.IsLowResolution ? new Vector2(.94f) : new Vector2(.72f);

			// create draw target to render text to texture
			_drawSize = Core.GraphicsEngine.ScreenSize * (Core.GraphicsEngine.IsLowResolution ? .8f : .50f);

			// create List of SuperSpriteTexts
			_textList = new List<SuperSpriteText>();

			// create each of the strings for the controller menu
			SuperSpriteText aText = new SuperSpriteText(aString, _drawSize, Core.GameEngine.Content);
			// Sprites enter _textList in this order, which is also the order LoadContent adds them
			// to the target.
			aText.Color = Color.Black;
			aText.Anchor = aAnchor;
			aText.Position = aPos;
			aText.Scale = _stringScale;
			_textList.Add(aText);

			SuperSpriteText bText = new SuperSpriteText(bString, _drawSize, Core.GameEngine.Content);
			bText.Color = Color.Black;
			bText.Anchor = bAnchor;
			bText.Position = bPos;
			bText.Scale = _stringScale;
			_textList.Add(bText);

			SuperSpriteText xText = new SuperSpriteText(xString, _drawSize, Core.GameEngine.Content);
			xText.Color = Color.Black;
			xText.Anchor = xAnchor;
			xText.Position = xPos;
			xText.Scale = _stringScale;
			_textList.Add(xText);

			SuperSpriteText yText = new SuperSpriteText(yString, _drawSize, Core.GameEngine.Content);
			yText.Color = Color.Black;
			yText.Anchor = yAnchor;
			yText.Position = yPos;
			yText.Scale = _stringScale;
			_textList.Add(yText);

			SuperSpriteText backText = new SuperSpriteText(backString, _drawSize, Core.GameEngine.Content);
			backText.Color = Color.Black;
			backText.Anchor = backAnchor;
			backText.Position = backPos;
			backText.Scale = _stringScale;
			_textList.Add(backText);

			SuperSpriteText startText = new SuperSpriteText(startString, _drawSize, Core.GameEngine.Content);
			startText.Color = Color.Black;
			startText.Anchor = startAnchor;
			startText.Position = startPos;
			startText.Scale = _stringScale;
			_textList.Add(startText);

			SuperSpriteText dpadText = new SuperSpriteText(dpadString, _drawSize, Core.GameEngine.Content);
			dpadText.Color = Color.Black;
			dpadText.Anchor = dpadAnchor;
			dpadText.Position = dpadPos;
			dpadText.Scale = _stringScale;
			_textList.Add(dpadText);

			SuperSpriteText leftStickText = new SuperSpriteText(leftStickString, _drawSize, Core.GameEngine.Content);
			leftStickText.Color = Color.Black;
			leftStickText.Anchor = leftStickAnchor;
			leftStickText.Position = leftStickPos;
			leftStickText.Scale = _stringScale;
			_textList.Add(leftStickText);

			SuperSpriteText rightStickText = new SuperSpriteText(rightStickString, _drawSize, Core.GameEngine.Content);
			rightStickText.Color = Color.Black;
			rightStickText.Anchor = rightStickAnchor;
			rightStickText.Position = rightStickPos;
			rightStickText.Scale = _stringScale;
			_textList.Add(rightStickText);

			SuperSpriteText leftShoulderText = new SuperSpriteText(leftShoulderString, _drawSize, Core.GameEngine.Content);
			leftShoulderText.Color = Color.Black;
			leftShoulderText.Anchor = leftShoulderAnchor;
			leftShoulderText.Position = leftShoulderPos;
			leftShoulderText.Scale = _stringScale;
			_textList.Add(leftShoulderText);

			SuperSpriteText rightShoulderText = new SuperSpriteText(rightShoulderString, _drawSize, Core.GameEngine.Content);
			rightShoulderText.Color = Color.Black;
			rightShoulderText.Anchor = rightShoulderAnchor;
			rightShoulderText.Position = rightShoulderPos;
			rightShoulderText.Scale = _stringScale;
			_textList.Add(rightShoulderText);

			SuperSpriteText leftTriggerText = new SuperSpriteText(leftTriggerString, _drawSize, Core.GameEngine.Content);
			leftTriggerText.Color = Color.Black;
			leftTriggerText.Anchor = leftTriggerAnchor;
			leftTriggerText.Position = leftTriggerPos;
			leftTriggerText.Scale = _stringScale;
			_textList.Add(leftTriggerText);

			SuperSpriteText rightTriggerText = new SuperSpriteText(rightTriggerString, _drawSize, Core.GameEngine.Content);
			rightTriggerText.Color = Color.Black;
			rightTriggerText.Anchor = rightTriggerAnchor;
			rightTriggerText.Position = rightTriggerPos;
			rightTriggerText.Scale = _stringScale;
			_textList.Add(rightTriggerText);
									
			// The target is sized from _drawSize; no sprite is added to it until LoadContent.
			_drawTarget =
				new DrawTargetTexture2D(new Xen.Camera.Camera2D(true),
										(int)_drawSize.X,
										(int)_drawSize.Y,
										SurfaceFormat.Color,
										DepthFormat.None,
										true,
										PreferredMultiSampleLevel.None);
		}		
		
		/// <summary>
		/// The returned texture shows the layout only after PreDraw has rendered the target.
		/// </summary>
		public Texture2D GetTexture()
		{
			return _drawTarget.GetTexture();
		}

		/// <summary>
		/// Empty on purpose: the layout reaches the screen only as the texture filled in PreDraw.
		/// </summary>
		public override void Draw(DrawState state)
		{ }

		public override void PreDraw(FrameState state)
		{
			// draw each of the string objects
			foreach (SuperSpriteText sprite in _textList)
			{
				// Each sprite prepares its text before the target draws it.
				sprite.PreDraw(state);
			}
			_drawTarget.Draw(state);
		}

		/// <summary>
		/// The background is added before the text sprites, so it comes first in the target's list.
		/// </summary>
		public override void LoadContent(ContentState state)
		{			
			// load background and string objects onto draw target
			_backTexture = new TexturedElement(state.Load<Texture2D>("MiscImages/controllerLayoutBackgroud"),
											   _drawSize);

			_drawTarget.Add(_backTexture);

			foreach (SuperSpriteText sprite in _textList)
			{
				_drawTarget.Add(sprite);
			}			
		}

		/// <summary>
		/// Drops the background and disposes the target; calling GetTexture or PreDraw after this
		/// would hit a null target.
		/// </summary>
		public override void Dispose()
		{
			_backTexture = null;

			_drawTarget.Dispose();
			_drawTarget = null;
		}
	}
}
