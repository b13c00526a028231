/*
 * Lays out menu entries on a scrolling line over a 3D column of scattered chips, and focuses the
 * camera on a chip chosen for the current menu layout. For the random and music layouts, a visible
 * normal chip is put in focus. For other layouts, a hidden normal chip becomes a special chip with
 * a hull overlay and is rotated toward the camera. updateEntryStyle, called per entry, fades
 * entries near the edges of the visible band and raises scroll requests that the next Update
 * applies to the line. Update drives the background, camera helper, scene, hulls and selection
 * chip, and disposes hulls once they report they may be removed.
 */
using System;
using System.Collections.Generic;
using Xen;
using Microsoft.Xna.Framework;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;

using GameEngine.MenuPositioning;

namespace GameEngine.Menus.MenuLayouts
{
    public class MenuLayoutScatteredColumnChips : MenuLayout
    {
        #region Fields

        // Entry positioning Data
        List<Vector2> entryPositionList;

        // SelectionChip
        SelectionChip selectionBox;

        Line menuAutoPosition;

        // menu Selection Chip
        ScatteredColumnChip _randChip;
        MenuLayoutIndex _previousLayoutIndex = MenuLayoutIndex.Random;

        ScatteredColumnChipsScene _scene;

        List<HullChip> _hullChipList;
        ScatteredSpecialChip _specialChip;

        /// <summary>
        /// Scroll requests are written by updateEntryStyle and consumed once in the next Update;
        /// the distance is reset to zero every frame.
        /// </summary>
        bool _scrollForward = false;
        bool _scrollBackward = false;
        float _distanceToScroll = 0.0f;

        /// <summary>
        /// Chips are eligible for focus only when their distance from the column axis is at least
        /// minFocusRadius and |Z| is at most 0.75 × columnHeight, which is 7.5 here.
        /// </summary>
        float camRadius = 4.0625f;
        float minFocusRadius = 2.5f;
        float maxFocusRadius = 3.125f;
        float columnHeight = 10.0f;

        /// <summary>
        /// Read from Core.GraphicsEngine during construction, so the graphics engine must exist
        /// before this layout is built.
        /// </summary>
        readonly Vector3 _chipSize = Core.GraphicsEngine.ChipSizeStd;

        CameraColumnChips _camHelp;

        FancyBackground background;

        #endregion

        #region Initializations
        public MenuLayoutScatteredColumnChips()
        {
            entryPositionList = new List<Vector2>();
            _scene = new ScatteredColumnChipsScene(maxFocusRadius, minFocusRadius, columnHeight, _chipSize);
            _hullChipList = new List<HullChip>(_scene.chipList.Count);

            // With no chips beyond the inner radius, the radial test is dropped, so focus
            // candidates are limited only by height, visibility and state.
            if (_scene.noChipsInTheOuterRadius)
            {
                minFocusRadius = 0.0f;
            }

            _camHelp = new CameraColumnChips(camRadius, columnHeight, maxFocusRadius);
                

            _specialChip = new ScatteredSpecialChip(_chipSize);
            _specialChip.IsVisible = false;

            // Constructing Menu Container
            menuAutoPosition = new Line(
                Core.GraphicsEngine.IsLowResolution? new Vector2(0.1f, 0.75f) : new Vector2(0.07f, 0.75f),
                MathHelper.ToRadians(270.0f),
                0.06f
            );

            // SelectionBox bling bling
            selectionBox = new SelectionChip();

            background = new FancyBackground(Core.GameEngine.Content);

            // set Camera
            FocusChip(MenuLayoutIndex.Random);
        }
        #endregion

        /// <summary>
        /// First records a fallback: the first chip that passes IsValidFocusChip and is not the
        /// current focus, or index 0 if none does. It then draws up to chipList.Count random chips
        /// and stops at the first valid one; once the counter reaches the count, the fallback is
        /// returned instead. The chip list must not be empty.
        /// </summary>
        ScatteredColumnChip GetFocusableRandomChip(bool allowVisibleChips, bool allowAnormalChips)
        {
            ScatteredColumnChip randChip;
            int firstCorrectChipIndex = 0;
            for (int i = 0; i < _scene.chipList.Count; ++i)
            {
                if (IsValidFocusChip(_scene.chipList[i], allowVisibleChips, allowAnormalChips) && _scene.chipList[i] != _randChip)
                {
                    firstCorrectChipIndex = i;
                    break;
                }
            }

            int tryCounter = 0;
            do
            {
                randChip = _scene.chipList[MyMathHelper.Random.Next(_scene.chipList.Count)];
                tryCounter++;
            } while ((!IsValidFocusChip(randChip, allowVisibleChips, allowAnormalChips)) && (tryCounter < _scene.chipList.Count));

            if (tryCounter >= _scene.chipList.Count)
            {
                randChip = _scene.chipList[firstCorrectChipIndex];
            }

            return randChip;
        }

        /// <summary>
        /// Random and Music take a visible normal chip and set it InFocus. Every other layout takes
        /// a hidden normal chip, attaches a HullChip of the matching version, marks the chip
        /// Special and reorients it. In that branch, a layout index other than Options, Credits,
        /// BuyGame or PostGame throws.
        /// </summary>
        private void FocusChip(MenuLayoutIndex layoutIndex)
        {
            Quaternion correctOrientationAlign;

            switch (layoutIndex)
            {
                case MenuLayoutIndex.Random:
                case MenuLayoutIndex.Music:
                    _randChip = GetFocusableRandomChip(allowVisibleChips: true, allowAnormalChips: false);
                    _randChip.ChipState = MenuChipState.InFocus;
                    _randChip.MenuLayoutIndex = layoutIndex;
                    _camHelp.SetNextCameraTarget(_randChip, layoutIndex);
                    
                    background.Offset = MyMathHelper.GetRandFloat();
                    break;
                default:
                    _randChip = GetFocusableRandomChip(allowVisibleChips: false, allowAnormalChips: false);

                    // Sets Hull transitions state (for now...)
                    _randChip.MenuLayoutIndex = layoutIndex;

                    HullVersion hullVersion = HullVersion.OptionsHull;
                    switch (layoutIndex)
                    {
                        case MenuLayoutIndex.Options:
                            hullVersion = HullVersion.OptionsHull;
                            break;
                        case MenuLayoutIndex.Credits:
                            hullVersion = HullVersion.CreditsHull;
                            break;
                        case MenuLayoutIndex.BuyGame:
                            hullVersion = HullVersion.UnlockGameHull;
                            break;
                        case MenuLayoutIndex.PostGame:
                            hullVersion = HullVersion.PostGameHull;
                            break;
                        default:
                            throw new Exception("Some went awfully  wrong");
                    }

                    _hullChipList.Add(new HullChip(_randChip, hullVersion));


                    _randChip.ChipState = MenuChipState.Special;
                    _camHelp.SetNextCameraTarget(_randChip, layoutIndex);

                    // To LookAt in the direction of the normal
                    correctOrientationAlign = Quaternion.CreateFromYawPitchRoll(0, MathHelper.PiOver2, 0);

                    // For aligning Z axis with the chip's normal
                    float zAxisRotation = -Math.Sign(_randChip.CilinderNormal.X) * (float)MyMathHelper.GetAngleBetweenVectors(Vector3.UnitY, _randChip.CilinderNormal);

                    // Because of the camera. Improves visual aspect
                    float cameraCompensationAngle = GetCameraCompensationOrientation();

                    // Example: a normal of (1, 0, 0) is 90° from UnitY with sign +1, giving -90°
                    // plus 7° of compensation at normal resolution, so after the 90° pitch the
                    // chip turns -83° about Y.
                    _randChip.Orientation = correctOrientationAlign * Quaternion.CreateFromAxisAngle(Vector3.UnitY, zAxisRotation + cameraCompensationAngle);
                    
                    background.Offset = MyMathHelper.GetRandFloat();
                    break;
            }
        }

        private float GetCameraCompensationOrientation()
        {
            return Core.GraphicsEngine.IsLowResolution ? MathHelper.ToRadians(13.0f) : MathHelper.ToRadians(7.0f);
        }

        /// <summary>
        /// Example: a chip at (2, 2, 8) is 2.83 from the axis and passes a 2.5 minimum, but |Z| = 8
        /// exceeds 7.5, so it is rejected. Chips in InFocus, Special or WaitingForNormalization
        /// fail unless abnormal chips are allowed.
        /// </summary>
        private bool IsValidFocusChip(ScatteredColumnChip focusChip, bool allowVisibleChips, bool allowAnormalChips)
        {
            float radialDistance;
            bool isValid;

            Vector3 focusChipPositionXY = focusChip.Position;
            focusChipPositionXY.Z = 0;

            radialDistance = focusChipPositionXY.Length();
            isValid = radialDistance >= minFocusRadius;

            isValid &= (Math.Abs(focusChip.Position.Z) <= (columnHeight * 0.75f));

            isValid &= (allowVisibleChips || (focusChip.IsVisibleInMenu == false));
            isValid &= (allowAnormalChips || focusChip.ChipState == MenuChipState.Normal);
            return isValid;
        }

        #region Update & Draw

        public override UpdateFrequency Update(Xen.UpdateState state)
        {
            // Update Background. First thing and separated from entries
            background.Update(state);

            _camHelp.Update(state);
            _scene.Update(state);
            _specialChip.Update(state);

            // SelectionBox
            selectionBox.Update(state);

            // Each flag is cleared after use, so the line moves only on frames that follow a new
            // request from updateEntryStyle.
            if (_scrollForward)
            {
                menuAutoPosition.ScrollForward(state, _distanceToScroll);
                _scrollForward = false;
            }

            if (_scrollBackward)
            {
                menuAutoPosition.ScrollBackward(state, _distanceToScroll);
                _scrollBackward = false;
            }

            _distanceToScroll = 0;

            // Hulls are disposed and removed in place; decrementing i keeps the element shifted
            // into slot i from being skipped.
            for (int i = 0; i < _hullChipList.Count; ++i)
            {
                _hullChipList[i].Update(state);
                if (_hullChipList[i].mayBeRemoved)
                {
                    _hullChipList[i].Dispose();
                    _hullChipList.RemoveAt(i);
                    --i;
                }
            }

            return base.Update(state);
        }

        public override void PreDraw(Xen.FrameState state)
        {
            // Update Background. First thing to be drawn.
            background.PreDraw(state);

            // Chip Scene
            _scene.PreDraw(state);

            foreach (HullChip hull in _hullChipList)
            {
                hull.PreDraw(state);
            }

            _specialChip.PreDraw(state);

            // Selection box
            selectionBox.PreDraw(state);
            base.PreDraw(state);
        }

        public override void Draw(Xen.DrawState state)
        {
            // Draw Background using BasicEffect
            state.Camera.Push(_camHelp.camera);
           
            
            background.Draw(state);

            // Draw background Scene using GameEngineEffect
            _scene.Draw(state);
            foreach (HullChip hull in _hullChipList)
            {
                hull.Draw(state);
            }

            // Background, scene and hulls are drawn with the camera helper's camera, while base
            // entries are drawn after it is popped.
            state.Camera.Pop();
            base.Draw(state);
        }
        #endregion

        public override void Initialise()
        {
            base.Initialise();
        }

        public override Vector2 getEntryPosition(int positionIndex_)
        {
            // Position in the World Space
            return menuAutoPosition.getIndexPosition(positionIndex_);
        }

        /// <summary>
        /// The visible band is in normalized screen coordinates, Y from 0.28 to 0.8 and X from 0.03
        /// to 0.97. Entry size is converted from pixels to the same units by dividing by
        /// ScreenSize.
        /// </summary>
        public override void updateEntryStyle(MenuEntry menuEntry_)
        {
            const float maxYLineY = 0.8f;
            const float minYLineY = 0.28f;
            const float maxSelectionX = 0.97f;
            const float minSelectionX = 0.03f;
            const float yOffset = 0.0f;

            Vector2 entryPosition = getEntryPosition(menuEntry_.EntryPositionIndex);

            menuEntry_.Position = entryPosition;

            float colorModulator = 1.0f;
            // Color modulation and entries rolling
            Vector2 size = menuEntry_._entryText.Size / Core.GraphicsEngine.ScreenSize;
            float endY = entryPosition.Y + size.Y;
            float startY = entryPosition.Y;
            float startX = entryPosition.X;
            float endX = entryPosition.X + size.X;

            if ((endY > maxYLineY) || (startY < minYLineY) || (startX < minSelectionX) || (endX > maxSelectionX))
            {
                // value is the largest overshoot, each measured as a fraction of the margin
                // outside its limit. Example: an entry ending at Y 0.9 gives (0.9 - 0.8) / 0.2 =
                // 0.5, so its alpha modulator becomes 0.5. One starting at Y 0.14 gives (0.28 -
                // 0.14) / 0.28 = 0.5 as well.
                float value = (MathHelper.Max(MathHelper.Max(MathHelper.Max(0.0f, (endY - (maxYLineY + yOffset)) / (1 - (maxYLineY + yOffset))),
                                                MathHelper.Max(0.0f, (minYLineY - yOffset - startY) / (minYLineY - yOffset))),
                                    MathHelper.Max(MathHelper.Max(0.0f, (endX - (maxSelectionX)) / (1 - (maxSelectionX))),
                                                MathHelper.Max(0.0f, (minSelectionX - startX) / (minSelectionX)))));

                // The idea is that if the text goes through any of theese lines, it will start to show all jagged and pixeled
                // but by combining the remaining space between (that would not really exist) we get a limitation.
                value = MathHelper.Clamp(value, 0.0f, 1.0f);
                colorModulator = 1.0f - value;
            }

            menuEntry_._colorAlphaModulator = colorModulator;

            // Only the selected entry of an active menu scrolls the line. If it crosses both
            // limits, the top check runs last, so its distance overwrites the bottom one while
            // both flags stay set.
            if (menuEntry_.Selected && menuEntry_.OwnerMenu.MenuState == MenuState.Active)
            {
                //Line bottom limit
                if (endY > maxYLineY)
                {
                    _scrollBackward = true;
                    _distanceToScroll = MathHelper.Distance(endY, maxYLineY);
                }

                //Line top limit
                if (startY < minYLineY)
                {
                    _scrollForward = true;
                    _distanceToScroll = MathHelper.Distance(startY, minYLineY);
                }
            }
        }

        /// <summary>
        /// The previous focus chip is released before a new one is chosen. A special chip moves to
        /// WaitingForNormalization, which keeps it out of focus selection, and any other chip goes
        /// back to Normal.
        /// </summary>
        public override void setRandomLayoutConfig()
        {
            menuAutoPosition.ResetScroll();

            if (_randChip != null)
                _randChip.ChipState = (_randChip.ChipState == MenuChipState.Special) ? MenuChipState.WaitingForNormalization : MenuChipState.Normal;
            
            FocusChip(MenuLayoutIndex.Random);
        }

        public override void setIndexedLayoutConfig(int configIndex)
        {
            menuAutoPosition.ResetScroll();


            if (_randChip != null)
            {
                if (_randChip.ChipState == MenuChipState.Special)
                {
                    _randChip.ChipState = MenuChipState.WaitingForNormalization;
                }
                else
                {
                    _randChip.ChipState = MenuChipState.Normal;
                }
            }
             
            

            // configIndex is cast directly to MenuLayoutIndex and must be a value FocusChip
            // handles, or FocusChip throws.
            _previousLayoutIndex = (MenuLayoutIndex)configIndex;
            FocusChip(_previousLayoutIndex);

            base.setIndexedLayoutConfig(configIndex);
        }

        /// <summary>
        /// The background's enabled state follows the layout's own.
        /// </summary>
        public override void Disable()
        {
            background.Disable();

            base.Disable();
        }
        public override void Enable()
        {
            background.Enable();
            
            base.Enable();
        }
    }
}
