/*
 * Builds a fixed field of up to 1000 small chips scattered through a cylinder around the Z axis
 * and draws them in 13 instanced batches. Each batch is textured by its own random-picture media
 * provider, and a chip's batch is its ObjectId modulo 13. Each frame, Update advances every chip.
 * PreDraw lets each provider prepare, then hands its texture to the matching batch. Draw draws the
 * batches, then calls UpdateVisualStuff on each chip. Dispose releases only the providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameEngine.Menus.MenuLayouts
{
    public class ScatteredColumnChipsScene : GameObjectDrawable
    {
        /// <summary>
        /// Number of placement attempts; a chip that finds no free spot is skipped, so the final
        /// count can be lower.
        /// </summary>
        private int numChips = 1000;
        private int numTextureProviders = 13;

        private float height;

        /// <summary>
        /// The first 40% of attempts (400 of 1000) are confined to the band between
        /// notEmptyAboveRadius and maxRadius.
        /// </summary>
        private float percentOfChipsInOuterRadius = 0.4f;
        private Texture2D temporaryTexture;
        private float maxRadius;
        private float notEmptyAboveRadius;

        public List<ScatteredColumnChip> chipList;
        public List<MediaProvider2D> mediaProviders;
        private List<CubeDTInstancingDrawer> instancingDrawerList;
        private bool _disposed = false;

        /// <summary>
        /// True when the first unrestricted placement is reached with the list still empty, meaning
        /// none of the outer-band placements succeeded.
        /// </summary>
        public bool noChipsInTheOuterRadius = false;

        public ScatteredColumnChipsScene(float maxRadius_, float notEmptyAboveRadius_, float columnHeight_, Vector3 chipSize_)
        {
            chipList = new List<ScatteredColumnChip>();
            height = columnHeight_;
            maxRadius = maxRadius_;
            Vector3 chipSize = chipSize_;
            // Keeps the outer band's width positive.
            if (notEmptyAboveRadius_ >= maxRadius)
            {
                throw new Exception("notEmptyAboveRadius_ must be lower than maxRadius_");
            }
            notEmptyAboveRadius = notEmptyAboveRadius_;

            // media providers
            // ---------------
            mediaProviders = new List<MediaProvider2D>();
            for (int i = 0; i < numTextureProviders; i++)
            {
                mediaProviders.Add(new MediaProvider2D(MediaTheme.Random, new List<MediaType> { MediaType.Picture }, false, null, Core.GameEngine.Content, false));
            }
                        
            // One drawer per provider, so drawer index i always uses mediaProviders[i].
            instancingDrawerList = new List<CubeDTInstancingDrawer>(numTextureProviders);
            for (int i = 0; i < numTextureProviders; i++)
            {
                instancingDrawerList.Add(new CubeDTInstancingDrawer());
                instancingDrawerList[i].AlphaEnabled = true;
                instancingDrawerList[i].DepthTestEnabled = true;
            }


            // create chips
            // ------------

            Vector3 pos;
            Vector3 velocity;
            Quaternion orient;
            Vector3 rotation;
            ScatteredColumnChip chip;

            float radiusMin = 0f;

            for (int i = 0; i < numChips; i++)
            {
                if (i < (int)(percentOfChipsInOuterRadius * numChips))
                {
                    radiusMin = notEmptyAboveRadius;
                }
                else
                {
                    radiusMin = 0f;
                    if (chipList.Count == 0)
                        noChipsInTheOuterRadius = true;
                }

                if (!getRandomChipPosition(out pos, maxRadius, radiusMin))
                    continue; // no valid position found

                velocity = Vector3.Zero;
                orient = getRandomChipOrientation();
                rotation = getRandomChipRotation();

                // Horizontal unit direction from the column axis out to the chip.
                Vector3 dir = pos;

                dir = new Vector3(dir.X, dir.Y, 0f);
                dir.Normalize();

                chip = new ScatteredColumnChip(chipSize, pos, velocity, orient, rotation, dir, maxRadius);

                // Both Z faces show the whole texture.
                var uv0 = Vector2.Zero;
                var uv1 = Vector2.One;

                chip.SetTextureCoordinates(CubeMapFace.PositiveZ, uv0, uv1);
                chip.SetTextureCoordinates(CubeMapFace.NegativeZ, uv0, uv1);

                chipList.Add(chip);

                // associates a chip with a texture provider
                int providerNumber = GetChipBinned(chip);
                // When the batch is full, the chip stays in chipList and is still updated, but no
                // batch draws it.
                if (instancingDrawerList[providerNumber].instanceCount < CubeDTInstancingDrawer.maxInstances)
                {
                    instancingDrawerList[providerNumber].AddInstance(chip);
                }

            } // end for num chips              
        }

        /// <summary>
        /// Tries up to 100 random spots. The radius is uniform in [radiusMin, radiusMax), so chips
        /// are denser near the inner edge than an area-uniform spread. Returns false if the last
        /// try still collides.
        /// </summary>
        private bool getRandomChipPosition(out Vector3 pos, float radiusMax, float radiusMin)
        {
            pos = Vector3.Zero;
            int maxAttempts = 100;
            int attempts = 0;
            bool isNearChip;
            do
            {
                float angle = MyMathHelper.GetRandFloat() * MyMathHelper.DoublePi;

                float radius = MyMathHelper.GetRandFloat() * (radiusMax - radiusMin) + radiusMin;
                pos.X = radius * (float)Math.Cos(angle);
                pos.Y = radius * (float)Math.Sin(angle);
                // Height is uniform in [-height, height).
                pos.Z = (float)MyMathHelper.Random.NextDouble() * 2 * height - height;
                attempts++;
                isNearChip = (isNearOtherChip(pos) && attempts < maxAttempts);
            } while (isNearChip);
            if (isNearOtherChip(pos)) return false;
            else return true;
        }

        /// <summary>
        /// Every chip is treated as having the first chip's size. The check is a linear scan, so
        /// each placement attempt costs one distance test per existing chip.
        /// </summary>
        private bool isNearOtherChip(Vector3 pos)
        {
            // if there had no chips
            // than there is no risk of overlaping
            if (chipList.Count < 1) return false;

            // compares with the first chip
            // all of them have the same size (so it's safe to use just one)
            float minimumDistance = 2 * chipList[0].Scale.X;

            foreach (ScatteredColumnChip chip in chipList)
            {
                float d = (chip.Position - pos).Length();
                if (d < minimumDistance) return true;
            }
            return false;
        }

        private Quaternion getRandomChipOrientation()
        {
            // Random yaw and roll in [0, 6.4) radians, slightly more than a full turn; pitch stays
            // 0.
            return Quaternion.CreateFromYawPitchRoll((float)MyMathHelper.Random.NextDouble() * 6.4f,
                                                         0.0f,
                                                         (float)MyMathHelper.Random.NextDouble() * 6.4f);
        }


        private Vector3 getRandomChipRotation()
        {
            // Spin about Z only, with a magnitude between 0.00075 (random 0) and about 0.00345
            // (random near 1).
            return (0.0005f) * new Vector3(0, 0, 1.5f + 3 * 1.8f * (float)MyMathHelper.Random.NextDouble());
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            foreach(ScatteredColumnChip chip in chipList){
                chip.Update(state);
            }
            return base.Update(state);
        }

        public override void PreDraw(FrameState state)
        {
            // Provider PreDraw runs before any texture is read below.
            foreach(MediaProvider2D mdp in mediaProviders){
                mdp.PreDraw(state);
            }

            int k;
            for (k = 0; k < numTextureProviders; k++)
            {
                temporaryTexture = mediaProviders[k].GetTexture();
                // The same provider texture goes on both faces of every chip in that batch.
                instancingDrawerList[k].SetBothTextures(ref temporaryTexture, ref temporaryTexture);
                instancingDrawerList[k].PreDraw(state);                
            }
        }

        public override void Draw(DrawState state)
        {            
            foreach (CubeDTInstancingDrawer binnedChips in instancingDrawerList)
            {
                binnedChips.Draw(state);
            }

            foreach (ScatteredColumnChip chip in chipList)
            {
                chip.UpdateVisualStuff(state);
            }
        }

        /// <summary>
        /// Uses the same ObjectId % 13 mapping as GetChipBinned; for example, ObjectId 27 maps to
        /// provider 1.
        /// </summary>
        private MediaProvider2D GetTextureProviderForChip(ScatteredColumnChip chip)
        {
            int texIndex = (int) chip.ObjectId % numTextureProviders;
            return mediaProviders[texIndex];
        }

        private int GetChipBinned(ScatteredColumnChip chip)
        {
            return (int)chip.ObjectId % numTextureProviders;
        }

        public override void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_disposed)
            {
                foreach (var provider in mediaProviders)
                {
                    provider.Dispose();
                }

                _disposed = true;
            }
        }
        
    } // end class
} // end namespace
