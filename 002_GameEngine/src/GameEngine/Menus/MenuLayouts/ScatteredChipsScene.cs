/*
 * Builds and runs a backdrop of up to 50 flat chips scattered at random in a box, each textured on
 * its two Z faces from a pool of 20 cube-map media providers. The constructor places chips by
 * rejection sampling against chips already placed, sets each face's texture coordinates, then
 * creates the providers. Update forwards to every chip. PreDraw first lets every provider
 * pre-draw, then hands each chip the texture of the provider picked by its object id modulo the
 * pool size, and only then pre-draws the chips. Draw draws the chips in list order before the base
 * draw.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;
#endregion // Using Statements

namespace GameEngine.Menus.MenuLayouts
{
    public class ScatteredChipsScene : GameObjectDrawable
    {
        /// <summary>
        /// ####################################################################
        /// Scene settings.
        /// ####################################################################
        /// </summary>
        private float percentageOfScreenCovered = 0.50f;
        /// <summary>
        /// Number of placement attempts, not a guaranteed chip count: a chip whose position search
        /// fails is skipped.
        /// </summary>
        private int numChips = 50;
        /// <summary>
        /// After the constructor, mediaProviders holds exactly this many providers, which the
        /// modulo lookup in getTextureProviderForChip relies on.
        /// </summary>
        private int numTextureProviders = 20;

        /// <summary>
        /// ####################################################################
        /// Scene members.
        /// ####################################################################
        /// </summary>
        public List<ChipMenu> chipList = new List<ChipMenu>();
        /// <summary>
        /// Filled once in the constructor and read on every PreDraw.
        /// </summary>
        private List<MediaProviderCubeAdv> mediaProviders = new List<MediaProviderCubeAdv>();

        public ScatteredChipsScene()
        {
            /// <summary>
            /// ########################################################
            /// create chips & attach them to the faces !!
            /// 
            /// create chips (pretty random, for now):
            /// position -> 
            /// velocity -> 
            /// orientation -> 
            /// rotation -> 
            /// texture coordinates -> 
            /// texturecube -> (chips are empty!)
            /// ########################################################
            /// </summary>
            {
                for (int i = 0; i < numChips; i++)
                {
                    // Every chip gets this same scale; isNearOtherChip and getChipTextureCrop both
                    // read its X value, 16.
                    Vector3 scale = new Vector3(16, 9, 0.9f);

                    Vector3 pos;
                    bool positionFound = this.getRandomChipPosition(out pos);
                    // If no free spot is found in 100 tries the chip is dropped, so chipList can
                    // end up with fewer than numChips entries.
                    if (!positionFound)
                        continue;

                    // getRandomChipVelocity returns zero, so chips are built with no velocity.
                    Vector3 vel = this.getRandomChipVelocity();

                    Quaternion ori = this.getRandomChipOrientation();

                    Vector3 rot = this.getRandomChipRotation();

                    // right side on first face
                    ChipMenu chip = new ChipMenu(scale, pos, vel, ori, rot);
                    {
                        Vector2 cropOffset;
                        Vector2 cropSize;
                        // The crop is computed separately for each face, but getChipTextureCrop
                        // always ends by returning offset (0,0) and size (1,1), so both faces map
                        // the whole texture.
                        this.getChipTextureCrop(chip, out cropOffset, out cropSize);
                        chip.SetTextureCoordinates(CubeMapFace.NegativeZ,
                                                 cropOffset,
                                                 cropSize);
                    }

                    // left side on second face
                    {
                        Vector2 cropOffset;
                        Vector2 cropSize;
                        this.getChipTextureCrop(chip, out cropOffset, out cropSize);
                        chip.SetTextureCoordinates(CubeMapFace.PositiveZ,
                                                 cropOffset,
                                                 cropSize);
                    }

                    // add chip to list
                    this.chipList.Add(chip);
                }
            }

            /// <summary>
            /// ########################################################
            /// create some tile providers.
            /// they will create textures for the chips.
            /// ########################################################
            /// </summary>
            List<CubeMapFace> side = new List<CubeMapFace>(){CubeMapFace.NegativeZ,CubeMapFace.PositiveZ};
            // Each provider gets both Z faces, the screen size scaled by percentageOfScreenCovered
            // (0.5), theme Random and picture media only.
            for (int i = 0; i < numTextureProviders; i++)
            {
                this.mediaProviders.Add(
                    new MediaProviderCubeAdv(side,
                                    percentageOfScreenCovered*Core.GraphicsEngine.ScreenSize,
                                    MediaTheme.Random,
                                    new List<MediaType>(){MediaType.Picture},
                                    false,
                                    null,
                                    Core.GameEngine.Content,
                                    false													)			);
            }
        }

        private bool getRandomChipPosition(out Vector3 pos)
        {
            pos = Vector3.Zero;

            Vector3 placeSize = new Vector3(50f);
            int numTries = 100;
            int tryCounter = 0;

            // Rejection sampling: draws a new point while the last one is too close to an existing
            // chip, up to 100 draws.
            do
            {
                // NextDouble lies in [0,1), so X falls in [-87.5, 87.5), since 175 wide minus
                // 87.5, while Y and Z fall in [-50, 50).
                pos.X = 3.5f * placeSize.X * (float)MyMathHelper.Random.NextDouble() - 1.75f * placeSize.X;
                pos.Y = 2.0f * placeSize.Y * (float)MyMathHelper.Random.NextDouble() - placeSize.Y;
                pos.Z = 2.0f * placeSize.Z * (float)MyMathHelper.Random.NextDouble() - placeSize.Z;
                tryCounter++;
            } while
                (this.isNearOtherChip(pos) && tryCounter < numTries);

            // Checked again because the loop can also stop at the try limit with a point that is
            // still too close.
            if (this.isNearOtherChip(pos))
                return false;

            return true;
        }

        private bool isNearOtherChip(Vector3 pos)
        {
            // The first chip has nothing to be near.
            if (this.chipList.Count < 1)
                return false;

            // Minimum spacing between centres is twice the first chip's X scale, 2 × 16 = 32
            // units; all chips share that scale.
            float minDistance = 2.0f * this.chipList[0].Scale.X;

            foreach (ChipMenu chip in this.chipList)
            {
                if ((chip.Position - pos).Length() < minDistance)
                    return true;
            }

            return false;
        }

        private Vector3 getRandomChipVelocity()
        {
            return Vector3.Zero;
        }

        private Quaternion getRandomChipOrientation()
        {
            // Yaw and roll are drawn from [0, 6.4) radians, slightly more than a full turn, and
            // pitch stays 0.
            return Quaternion.CreateFromYawPitchRoll(6.4f * (float)MyMathHelper.Random.NextDouble(),
                                      0.0f,
                                      6.4f * (float)MyMathHelper.Random.NextDouble());
        }

        private Vector3 getRandomChipRotation()
        {
            // Spin on X and Z is 0.0005 times a value in [0, 6.4), so at most 0.0032, with none on
            // Y.
            return 0.0005f * new Vector3( 6.4f * (float)MyMathHelper.Random.NextDouble(),
                                          0.0f,
                                          6.4f * (float)MyMathHelper.Random.NextDouble());
        }

        private void getChipTextureCrop(ChipMenu c, out Vector2 cropOffset, out Vector2 cropSize)
        {
            /// <summary>
            /// gets called twice!
            /// once for each chip face.
            /// </summary>

            Vector2 textureBlockSize = Vector2.One;
            // Starts from a square box of the chip's X scale, 16 by 16.
            Vector2 boxSize = new Vector2(c.Scale.X);

            /// <summary>
            /// shrink crop box, until it's smaller than a texture block.
            /// (texture can tile in the two local directions of the box.)
            /// </summary>
            cropSize = boxSize;
            // Halves until the box is no larger than one texture block: 16 → 8 → 4 → 2 → 1, four
            // halvings. Y is halved alongside X and starts equal to it, so both end at 1.
            while (cropSize.X > textureBlockSize.X || cropSize.X > textureBlockSize.X)
            {
                cropSize.X = cropSize.X / 2.0f;
                cropSize.Y = cropSize.Y / 2.0f;
            }

            /// <summary>
            /// get a random crop of the desired size.
            /// </summary>
            cropOffset = Vector2.One;
            // Random offset that keeps the crop inside the block; with crop size 1 the range is
            // zero.
            cropOffset.X = (textureBlockSize.X - cropSize.X) * (float)MyMathHelper.Random.NextDouble();
            cropOffset.Y = (textureBlockSize.Y - cropSize.Y) * (float)MyMathHelper.Random.NextDouble();
            cropOffset = Vector2.Zero;
            cropSize = Vector2.One;
        }

        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            /// <summary>
            /// ####################################################################
            /// let all chips do their frame update thing.
            /// ####################################################################
            /// </summary>
            foreach (ChipMenu c in this.chipList)
            {
                // Chips are updated before the base object's own update.
                c.Update(state);
            }

            return base.Update(state);
        }

        public override void PreDraw(FrameState state)
        {
            // Generate textures
            foreach (MediaProviderCubeAdv tp in this.mediaProviders)
            {
                // Every provider pre-draws before any texture is fetched in the loop below.
                tp.PreDraw(state);
            }

            // Receive textures from providers and transfer to targets
            MediaProviderCubeAdv textureProvider;
            TextureCube texture;
            ChipMenu chip;
            foreach (ChipMenu cp in chipList)
            {
                chip = cp;
                // With more chips than providers, chips share one: with 20 providers, chips with
                // ids 3 and 23 both use provider 3.
                textureProvider = getTextureProviderForChip(chip);
                texture = textureProvider.GetTexture();
                // Reassigned on every PreDraw call rather than once, so the chip takes whatever
                // texture its provider returns at that time.
                chip.SetTextureCube(ref texture);
            }

            // Render each object
            foreach (ChipMenu cp in chipList)
            {
                chip = cp;
                // Chips pre-draw only after every chip has been given its texture.
                chip.PreDraw(state);
            }

            base.PreDraw(state);
        }

        public override void Draw(Xen.DrawState state)
        {
            // Chips draw in chipList order, before the base draw.
            foreach (ChipMenu c in this.chipList)
                c.Draw(state);

            base.Draw(state);
        }

        /// <summary>
        /// picks a media provider for the chip by its object id.
        /// </summary>
        private MediaProviderCubeAdv getTextureProviderForChip(ChipMenu chip)
        {
            // The result depends only on ObjectId, so a chip keeps the same provider across frames
            // as long as its id does not change.
            int textureProviderIndex = 
                (int)chip.ObjectId % this.numTextureProviders;

            return this.mediaProviders[textureProviderIndex];
        }
    }
}
