/*
 * Gamepad-driven HSV colour picker. It keeps the working colour as HSVA in _hsvaColor: X is the
 * hue in degrees 0-360, and Y, Z and W are saturation, value and alpha, each 0-1. Each Update
 * reads the sticks of the current menu screen's active player, changes the colour, wraps and
 * clamps it, converts it to RGBA, moves the marker textures and pushes the colour into the theme
 * as its base colour. The picker is visible only while the right trigger is held, but Update runs
 * every frame, so the theme colour follows the sticks even while it is hidden. Draw skips
 * everything when hidden; PreDraw and Dispose always go through every child component.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameEngine.Graphics
{
	/// <summary>
	/// ColorPicker graphic object
	/// </summary>
	public class ColorPicker : GameObjectDrawable2D
	{
		readonly HUD.HudTextureComponent _colorMap;
		readonly HUD.HudTextureComponent _valueBar;
		readonly HUD.HudTextureComponent _alphaBar;
		readonly HUD.HudTextureComponent _mapPicker;
		readonly HUD.HudTextureComponent _valuePicker;
		readonly HUD.HudTextureComponent _alphaPicker;
		readonly HUD.HudTextComponent _colorValue;

		/// <summary>
		/// The current colour as hue in degrees plus saturation, value and alpha; the sticks change
		/// this field, and _rgbaColor is derived from it.
		/// </summary>
		Vector4 _hsvaColor;
		/// <summary>
		/// Filled from _hsvaColor in each Update, so it is unset until the first Update has run.
		/// </summary>
		Vector4 _rgbaColor;

		#region Public interface
		
		/// <summary>
		/// Creates new <see cref="ColorPicker"/> object
		/// </summary>
		public ColorPicker() : this (new Vector4(0, 0, 1, 1))
		{
			
		}

		/// <summary>
		/// Creates new <see cref="ColorPicker"/> with specified initial color
		/// </summary>
		/// <param name="initRgbColor">Initial color in rgb format.</param>
		public ColorPicker(Vector4 initRgbColor)
		{
			// Initialize local variables
			var mapSize = new Vector2(128);
			// Sizes are in pixels and are turned into screen fractions by NormalizeScreenSize;
			// positions are already screen fractions.
			var mapPos = new Vector2(0.90f, 0.5f);
			var mapPickerSize = new Vector2(32);
			var barSize = new Vector2(10, 128);
			var pickerSize = new Vector2(15, 5);

			// Create components
			_colorMap = new HUD.HudTextureComponent(@"MiscImages/ColorPicker/HsvMap", mapPos, 0.0f, AnchorPoint.Center,
													Core.GraphicsEngine.NormalizeScreenSize(ref mapSize));
			_valueBar = new HUD.HudTextureComponent(@"MiscImages/ColorPicker/ValueBar", new Vector2(0.91f, 0.3f), 0.0f, AnchorPoint.Bottom,
													Core.GraphicsEngine.NormalizeScreenSize(ref barSize));
			_alphaBar = new HUD.HudTextureComponent(@"MiscImages/ColorPicker/AlphaBar",  new Vector2(0.94f, 0.3f), 0.0f, AnchorPoint.Bottom,
													Core.GraphicsEngine.NormalizeScreenSize(ref barSize));
			_mapPicker = new HUD.HudTextureComponent(@"MiscImages/ColorPicker/MapPicker", mapPos, 0.0f, AnchorPoint.Center,
													 Core.GraphicsEngine.NormalizeScreenSize(ref mapPickerSize));
			_valuePicker = new HUD.HudTextureComponent(@"MiscImages/ColorPicker/BarPicker", new Vector2(0.9f, 0.1f), 0.0f, AnchorPoint.Center,
													   Core.GraphicsEngine.NormalizeScreenSize(ref pickerSize));
			_alphaPicker = new HUD.HudTextureComponent(@"MiscImages/ColorPicker/BarPicker", new Vector2(0.9f, 0.1f), 0.0f, AnchorPoint.Center,
													   Core.GraphicsEngine.NormalizeScreenSize(ref pickerSize));
			
			// Set starting values
			ColorSpace.RgbColorToHsv(ref initRgbColor, out _hsvaColor);

			// Debug
			_colorValue = new HUD.HudTextComponent(new Vector2(0.5f, 0.01f), 0.0f, AnchorPoint.Bottom, "R: 0, G: 0, B: 0",
												   Color.CornflowerBlue.ToVector4());
		}

		public override Xen.UpdateFrequency Update(Xen.UpdateState state)
		{
			var pind = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;
			var pad = state.PlayerInput[pind].InputState;

			// Adjust color value

			// H - Hue
			if (Math.Abs(pad.ThumbSticks.RightStick.X) > 0.1f)
			{
				// At full deflection the hue moves 30 degrees per second, and pushing right lowers
				// the hue.
				_hsvaColor.X -= pad.ThumbSticks.RightStick.X * state.DeltaTimeSeconds * 30.0f;
			}
			// S - Saturation
			if (Math.Abs(pad.ThumbSticks.RightStick.Y) > 0.1f)
			{
				// At full deflection this moves 0.15 per second, so the full 0-1 range takes about
				// 6.7 seconds; value and alpha below use the same rate.
				_hsvaColor.Y += pad.ThumbSticks.RightStick.Y * state.DeltaTimeSeconds * 0.15f;
			}
			// V - Value
			if (Math.Abs(pad.ThumbSticks.LeftStick.X) > 0.1f)
			{
				_hsvaColor.Z += pad.ThumbSticks.LeftStick.X * state.DeltaTimeSeconds * 0.15f;
			}
			// A - Alpha
			if (Math.Abs(pad.ThumbSticks.LeftStick.Y) > 0.1f)
			{
				_hsvaColor.W += pad.ThumbSticks.LeftStick.Y * state.DeltaTimeSeconds * 0.15f;
			}

			// Keep color values in valid ranges
			_hsvaColor.X %= 360;
			// The C# remainder keeps the sign, so -5 stays -5 after % 360 and is then mapped to
			// 355; 365 becomes 5.
			if (_hsvaColor.X < 0) _hsvaColor.X = 360 + _hsvaColor.X;
			_hsvaColor.Y = MathHelper.Clamp(_hsvaColor.Y, 0f, 1f);
			_hsvaColor.Z = MathHelper.Clamp(_hsvaColor.Z, 0f, 1f);
			_hsvaColor.W = MathHelper.Clamp(_hsvaColor.W, 0f, 1f);

			// Update Hsv color
			ColorSpace.HsvTorgbColor(ref _hsvaColor, out _rgbaColor);
			// Must run after the wrap and clamps, so the markers are placed from values that are
			// in range.
			UpdateColorPicker(state);

			// Debug
			_colorValue.SetText("R: "
				                + (_rgbaColor.X * 255).ToString("F0")
				                + " G: " + (_rgbaColor.Y * 255).ToString("F0")
				                + " B: " + (_rgbaColor.Z * 255).ToString("F0")
								+ " A: " + (_rgbaColor.W * 255).ToString("F0")
				                + " " + Environment.NewLine
				                + "H: "
				                + _hsvaColor.X.ToString("F0")
				                + " S: " + _hsvaColor.Y.ToString("F3")
				                + " V: " + _hsvaColor.Z.ToString("F3")
				                + " A: " + _hsvaColor.W.ToString("F3"));
			_colorValue.Update(state);
			_mapPicker.Update(state);
			_valuePicker.Update(state);
			_alphaPicker.Update(state);

			// Update Theme
			Core.GraphicsEngine.ColorTheme.SetThemeBaseColor(new Color(_rgbaColor));

			// Show or hide
			IsVisible = pad.Buttons.RightTrigger.IsDown;

			return base.Update(state);
		}

		/// <summary>
		/// Moves the pickers to match the current color
		/// </summary>
		void UpdateColorPicker(Xen.UpdateState state)
		{
			// Update map picker
			var pos = _colorMap.Position;
			// Places the marker in polar form: the angle is the hue and the radius is saturation
			// times half the map size. For example, hue 0 with S 1 moves it half a map width along
			// X, and hue 90 moves it half a map height along Y.
			pos.X += _hsvaColor.Y * _colorMap.Size.X * 0.5f *
					  (float)Math.Cos(MathHelper.ToRadians(_hsvaColor.X));
			pos.Y += _hsvaColor.Y * _colorMap.Size.Y * 0.5f *
					  (float)Math.Sin(MathHelper.ToRadians(_hsvaColor.X));
			// After the polar offset, the result is shifted by half the map size.
			_mapPicker.Position = pos + _colorMap.Size * 0.5f;

			// Update value picker
			_valuePicker.Position = _valueBar.Position;
			// The marker rises from the bar's position in proportion to the value, from 0 at the
			// bar position to the full bar height at 1; the alpha marker below works the same way.
			_valuePicker.Position.Y += _hsvaColor.Z * _valueBar.Size.Y;

			// Update alpha picker
			_alphaPicker.Position = _alphaBar.Position;
			_alphaPicker.Position.Y += _hsvaColor.W * _alphaBar.Size.Y;
		}

		public override void Draw(Xen.DrawState state)
		{
			// Hidden pickers draw nothing, but PreDraw still runs for every component.
			if (!IsVisible) return;

			_colorMap.Draw(state);
			_mapPicker.Draw(state);
			_valueBar.Draw(state);
			_valuePicker.Draw(state);
			_alphaBar.Draw(state);
			_alphaPicker.Draw(state);
			_colorValue.Draw(state);

			base.Draw(state);
		}

		public override void PreDraw(Xen.FrameState state)
		{
			_colorMap.PreDraw(state);
			_mapPicker.PreDraw(state);
			_valueBar.PreDraw(state);
			_valuePicker.PreDraw(state);
			_alphaBar.PreDraw(state);
			_alphaPicker.PreDraw(state);
			_colorValue.PreDraw(state);

			base.PreDraw(state);
		}

		public override void Dispose()
		{
			_colorMap.Dispose();
			_valueBar.Dispose();
			_alphaBar.Dispose();
			_mapPicker.Dispose();
			_valuePicker.Dispose();
			_alphaPicker.Dispose();
			_colorValue.Dispose();

			base.Dispose();
		}

		#endregion
	}
}
