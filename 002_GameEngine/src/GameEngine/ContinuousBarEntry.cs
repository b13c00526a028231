/*
 * Shows a menu entry whose value is a slider rounded to tenths and clamped to Min..Max, moved by
 * Step with left and right input. Initialize builds two HUD bar textures, sized from the
 * sprite-font width of the blank barAscii string and placed just right of the label and the "<"
 * arrow. When selected, PreDraw appends "<", that blank string and ">" to the label so the bar
 * sits in the reserved gap. Update sets the bar's horizontal scale to the value's fraction of the
 * range. When not selected and the value rounds to zero, the bar is hidden and "mute" is shown
 * instead.
 */
using System;
using Xen;

namespace GameEngine
{
	public abstract class ContinuousBarEntry : MenuEntry
	{
		#region Public Interface

		public float Value
		{
			set
			{	
				// Rounds to one decimal with Math.Round's default midpoint-to-even rule: 0.46
				// gives 4.6, then 5, then 0.5; 0.25 gives 2.5, then 2, then 0.2.
				float pvalue = 0.1f * (float)Math.Round((double)(value * 10)); 
				// The clamp uses the current Min and Max, which is why the full constructor
				// assigns them before Value.
				this.value = MyMathHelper.Clamp (pvalue, Min, Max); 
			}
			get { return this.value; }
		}
		/// <summary>
		/// Public range and increment for the slider; OnLeft and OnRight move by Step and the Value
		/// setter re-rounds and clamps the result.
		/// </summary>
		public float Min = 0.0f;
		public float Max = 1.0f;
		public float Step = 0.1f;

		#endregion

		float value = 0.0f;
		HUD.HudTextureComponent barTex;
		HUD.HudTextureComponent barBackTex;

		float heightPercentage = 0.62f;
		float backHeightPercentage = 0.72f;

		float barAsciiSize;
		/// <summary>
		/// A run of spaces that is measured with the sprite font to give the bar width, and is
		/// inserted between the arrows so the label leaves room for the bar.
		/// </summary>
		string barAscii = "                   ";
		string minusArrow = "<";
		string moreArrow = ">";

		public ContinuousBarEntry(MenuScreen OwnerMenu_) : base(OwnerMenu_)
		{
			// This overload always throws; only the constructors that take a name produce a usable
			// entry.
			throw new Exception("Need 'Name_' to properly initialize this object");
		}
		public ContinuousBarEntry(MenuScreen OwnerMenu_, string Name_, Microsoft.Xna.Framework.Vector2 Position_) : base(OwnerMenu_, Name_, Position_)
		{
			Initialize();
		}

		public ContinuousBarEntry(MenuScreen OwnerMenu_, string Name_, Microsoft.Xna.Framework.Vector2 Position_, float Min_, float Max_, float Value_, float Step_) : base(OwnerMenu_, Name_, Position_)
		{
			Min = Min_;
			Max = Max_;
			// Goes through the setter, so Value_ is rounded and clamped to the Min_..Max_ range
			// just assigned.
			Value = Value_;
			Step = Step_;
			Initialize();
		}

		private void Initialize()
		{
			// Extra size
			Microsoft.Xna.Framework.Vector2 extraSize = _entryText.Size / Core.GraphicsEngine.ScreenSize;
			// All sizes here are fractions of the screen, so the bar starts after the label width
			// plus the width of the "<" arrow.
			extraSize.X = extraSize.X + Core.MenuGraphics.spriteFont.MeasureString(minusArrow).X / Core.GraphicsEngine.ScreenSize.X;

			barAsciiSize = Core.MenuGraphics.spriteFont.MeasureString(barAscii).X / Core.GraphicsEngine.ScreenSize.X;
			// The bar's height is 62% of the text height, so it is shifted down by (1 - 0.62) *
			// 0.5 = 0.19 of that height to sit centred.
			barTex = new HUD.HudTextureComponent	("MiscImages/nullTex2D",
	                                 	Position + new Microsoft.Xna.Framework.Vector2(extraSize.X, extraSize.Y * (1.0f - heightPercentage) * 0.5f),
													0.0f,
													AnchorPoint.BottomLeft,
		                                 	new Microsoft.Xna.Framework.Vector2(barAsciiSize, extraSize.Y * heightPercentage),
		                                 	Microsoft.Xna.Framework.Color.Transparent.ToVector4());
			// The background is 72% of the text height with an offset factor of 0.45, so (1 -
			// 0.72) * 0.45 = 0.126 of the height.
			barBackTex = new HUD.HudTextureComponent	("MiscImages/entryBarBackground",
	                                 	Position + new Microsoft.Xna.Framework.Vector2(extraSize.X, extraSize.Y * (1.0f - backHeightPercentage) * 0.45f),
													0.0f,
													AnchorPoint.BottomLeft,
		                                 	new Microsoft.Xna.Framework.Vector2(barAsciiSize, extraSize.Y * backHeightPercentage),
		                                 	Microsoft.Xna.Framework.Color.Transparent.ToVector4());
		}

		public override void OnSelect()
		{
		}
		public override void OnRight()
		{
			// Goes through the setter, so at Max 1.0 with Step 0.1 the value stays at 1.0.
			Value += Step;
			base.OnRight ();
		}
		public override void OnLeft()
		{
			Value -= Step;
			base.OnLeft ();
		}
		public override void PreDraw(Xen.FrameState state)
		{
			string preName = Name;
			if (Selected)
			{
				preName = preName + minusArrow + barAscii + moreArrow;
			}
			else
			{
				// The same tenths rounding as the setter, so a value that shows as 0.0 counts as
				// mute.
				if (Math.Round((double)value,1) == 0.0)
				{
					preName = preName + Core.MenuGraphics.spacing + "mute";

				}
			}

			_entryText.SetText(preName);

			// Set Color
			if (Selected)
			{
				barTex.Color = new Microsoft.Xna.Framework.Color(112, 156, 231).ToVector4();
				barBackTex.Color = new Microsoft.Xna.Framework.Color(112, 156, 231).ToVector4();
			}
			else
			{
				barTex.Color = new Microsoft.Xna.Framework.Color(184, 187, 194).ToVector4();
				barBackTex.Color = new Microsoft.Xna.Framework.Color(184, 187, 194).ToVector4();
			}
			// The bar's alpha is copied from the label colour, so the bar fades in and out
			// together with the text.
			float alpha = _entryText.Color.ToVector4().W;
			barTex.Color.W = alpha;
			barBackTex.Color.W = alpha;


			barBackTex.PreDraw(state);
			barTex.PreDraw(state);

			base.PreDraw(state);
		}

		public override void Draw(Xen.DrawState state)
		{
			// Matches the "mute" rule in PreDraw: the bar is hidden only when the entry is
			// unselected and its value rounds to zero.
			if (Math.Round((double)value,1) != 0.0 || Selected)
			{
				barTex.Draw(state);
				barBackTex.Draw(state);
			}
			base.Draw (state);

		}
		
		public override Xen.UpdateFrequency Update(Xen.UpdateState state)
		{
			// This is the fill fraction of the range; for example Min 0, Max 1 and Value 0.3 give
			// a bar 30% of its full width.
			barTex.Scale.X = (Value - Min) / (Max - Min);
			barTex.Update(state);
			barBackTex.Update(state);

			return base.Update(state);
		}
	}

}
