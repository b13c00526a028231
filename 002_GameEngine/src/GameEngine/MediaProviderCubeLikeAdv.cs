/*
 * Base for providers that supply a cube texture. It adds a correction that maps a crop region into
 * the part of the cube draw target the texture fills.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Xen;
using Xen.Camera;
using Xen.Graphics;

namespace GameEngine
{
	public abstract class MediaProviderCubeLikeAdv: MediaProvider
	{
		protected Vector2 desiredTextureSize;
		protected DrawTargetTextureCube drawTargetCube;
		
		public MediaProviderCubeLikeAdv(MediaTheme Theme, List<MediaType> MediaTypeList, bool AllowRepeatedMedia, List<uint> ExceptionList, 
			Xen.ContentRegister contentRegister, bool asynchronousLoad): 
			base(Theme, MediaTypeList, AllowRepeatedMedia, ExceptionList, contentRegister, asynchronousLoad)
		{
				
		}
		
		public abstract TextureCube GetTexture();

		public void ApplyROICropOffsetAndSizeCorrection(ref Vector2 CropOffset, ref Vector2 CropSize, 
			         out Vector2 CropOffsetResult, out Vector2 CropSizeResult)
		{
			// The scale is desired size over target size, reduced by 0.8%. The offset is moved by
			// half the unused margin so the region stays centred: with a ratio of 1, offset 0 and
			// size 1 become 0.004 and 0.992.
			Vector2 sizeFactor = desiredTextureSize/this.drawTargetCube.Size;
			sizeFactor -= sizeFactor*0.008f;
			Vector2 opositeFactor = Vector2.One-sizeFactor;
			Vector2 pCropOffset = CropOffset * sizeFactor + opositeFactor/2; 
			Vector2 pCropSize = CropSize * sizeFactor;
					
			CropOffsetResult = pCropOffset;
			CropSizeResult = pCropSize; 
		}

	}
}
