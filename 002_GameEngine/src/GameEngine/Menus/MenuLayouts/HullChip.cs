/*
 * Draws a cube shell slightly larger (scale 1.05) than the ScatteredColumnChip it follows, copying
 * that chip's position and orientation on every Update. It sets mayBeRemoved once the followed
 * chip is in the Normal state and not visible in the menu. In each PreDraw it recolours every face
 * with the theme's menu chip border colour and applies a texture to both Z faces; the texture is
 * chosen by hull version from GraphicsEngine.
 */
using Microsoft.Xna.Framework.Graphics;
using Xen;

namespace GameEngine.Menus.MenuLayouts
{
	public class HullChip : CubeDTDrawer
	{
		private Texture2D _hullTexture;

		private readonly HullVersion _hullVersion;

		private readonly ScatteredColumnChip _followChip;

		/// <summary>
		/// Once set, this is never cleared in this class.
		/// </summary>
		public bool mayBeRemoved = false;

		public HullChip(ScatteredColumnChip chip, HullVersion hullVersion)
			: base((chip.Scale*1.05f))
		{
			_followChip = chip;
			_hullVersion = hullVersion;

			// Colors and stuff
			AlphaEnabled = false;
			EnableAllFacesColor();
			// Colour is switched off on both Z faces, which are the faces that show the texture.
			DisableFaceColor(CubeMapFace.NegativeZ);
			DisableFaceColor(CubeMapFace.PositiveZ);

			EnableFaceTexture(CubeMapFace.PositiveZ, true, false);
			EnableFaceTexture(CubeMapFace.NegativeZ, false, true);
		}

		public override UpdateFrequency Update(UpdateState state)
		{
			// Adjust from parent chip
			Position = _followChip.Position;
			Orientation = _followChip.Orientation;

			if (!_followChip.IsVisibleInMenu && _followChip.ChipState == MenuChipState.Normal)
			{
				mayBeRemoved = true;
			}


			return base.Update(state);
		}

		public override void PreDraw(FrameState state)
		{
			SetAllFacesColor(Core.GraphicsEngine.ColorTheme.MenuChipBorderColor);

			switch (_hullVersion)
			{
				case HullVersion.CreditsHull:
					_hullTexture = Core.GraphicsEngine._creditsTexture;
					break;

				case HullVersion.OptionsHull:
					_hullTexture = Core.GraphicsEngine._controllerLayoutTexHelper.GetTexture();
					break;

				case HullVersion.UnlockGameHull:
					_hullTexture = Core.GraphicsEngine._unlockGameTexHelper.GetTexture();
					break;

				case HullVersion.PostGameHull:
					_hullTexture = Core.GraphicsEngine._postGameTexHelper.GetTexture();
					break;
			}

			// The same texture goes on both Z faces; a hull version not listed above keeps
			// whatever texture was set before.
			SetBothTextures(ref _hullTexture, ref _hullTexture);
			base.PreDraw(state);
		}
	}

}
