/*
 * Holds a HUD element's screen state and runs chains of effects on it. Each AddEffect call appends
 * one chain, and the chains run side by side. Within a chain one effect runs at a time, tracked by
 * the index at the same position in _baseEffectSerialOrder, so both lists must always grow, shrink
 * and clear together. Update first advances the effects, then adds Velocity and Rotation to
 * Position and Orientation and resets them, so a value written to them is applied once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;

namespace GameEngine.HUD
{
    public class HudBaseComponent : GameObjectDrawable2D
    {
        protected Vector2 UnscaledSize;

        private Vector2 _mediumPosition;

        public float Transparency;
        public Vector4 Color;

        private List<List<IHudEffect>> _baseEffectsParallelList = new List<List<IHudEffect>>();
        private List<int> _baseEffectSerialOrder = new List<int>();

        private AnchorPoint _anchorPoint;

        /// <summary>
        /// Component-wise product: unscaled (0.2, 0.1) at scale (2, 1) gives (0.4, 0.1).
        /// </summary>
        public Vector2 Size { get { return UnscaledSize*Scale; } }
        public Vector2 SizeUnscaled { get { return UnscaledSize; } }

        public Vector2 MediumPosition
        {
            // Recomputed on every read from Position, Orientation, Size and the anchor; the field
            // only serves as the out parameter's buffer.
            get { AnchorSystem.AnchorCompensation(Position, Orientation, Size, AnchorPoint, out _mediumPosition); return _mediumPosition; }
        }

        public AnchorPoint AnchorPoint
        {
            get { return _anchorPoint; }
            set
            {
                // Setting the same anchor does nothing; otherwise Position is rewritten for the
                // new anchor before the stored value changes, since ChangeAnchorPoint needs the
                // old one.
                if (_anchorPoint != value)
                {
                    AnchorSystem.ChangeAnchorPoint(_anchorPoint, value, Position, out Position, Rotation, Size);
                    _anchorPoint = value;
                }
            }
        }

        #region constructors

        public HudBaseComponent():
            this(Vector2.Zero, 0, Vector2.One, AnchorPoint.BottomLeft, Vector4.One) { }

        public HudBaseComponent(Vector2 position, float orientation, Vector2 size, AnchorPoint anchorPoint) :
            this(position, orientation, size, anchorPoint, Vector4.One) { } 
            

        public HudBaseComponent(Vector2 position, float orientation, Vector2 size, AnchorPoint anchorPoint, Vector4 color)
        {
            Position = position;
            Velocity = Vector2.Zero;
            Orientation = orientation;
            Rotation = 0;
            // Goes through the property, so the conversion from the default anchor runs here, with
            // Size still zero because UnscaledSize is assigned afterwards.
            AnchorPoint = anchorPoint;

            UnscaledSize = size;

            Transparency = 1f;

            Color = color;
        }
        #endregion

        public override UpdateFrequency Update(UpdateState state)
        {
            ProcessEffects(ref _baseEffectsParallelList, ref _baseEffectSerialOrder, state);

            Position += Velocity;
            Velocity = Vector2.Zero;
            Orientation += Rotation;
            Rotation = 0;
            return UpdateFrequency.FullUpdate60hz;
        }

        public void AddEffect(HudEffectBase hudEffectBase)
        {
            // The back reference lets the effect reach this component.
            hudEffectBase.hudComponent = this;
            List<IHudEffect> temphudEffectList = new List<IHudEffect>();
            temphudEffectList.Add(hudEffectBase);
            addEffectList(temphudEffectList);
        }

        /// <summary>
        /// All the given effects form one chain and run one after another in the order passed.
        /// </summary>
        public void AddEffect(params HudEffectBase[] hudEffectBaseList)
        {
            foreach (HudEffectBase hudEffectBase in hudEffectBaseList)
            {
                hudEffectBase.hudComponent = this;
            }
            addEffectList(hudEffectBaseList.ToList<IHudEffect>());
        }

        protected void addEffectList(List<IHudEffect> hudEffectList)
        {
            _baseEffectsParallelList.Add(hudEffectList);
            // A new chain starts at its first effect.
            _baseEffectSerialOrder.Add(0);
        }

        public void ClearEffects()
        {
            _baseEffectsParallelList.Clear();
            _baseEffectSerialOrder.Clear();
        }

        private static void ProcessEffects(ref List<List<IHudEffect>> baseEffectsParallelList, ref List<int> baseEffectSerialOrder, UpdateState state)
        {
            IHudEffect currentHudEffect;

            for (int i = 0; i < baseEffectsParallelList.Count; i++)
            {

                int j = baseEffectSerialOrder[i];
                currentHudEffect = baseEffectsParallelList[i][j];
                // Effects with runs left or with the repeat flag are applied; others are removed
                // without running.
                if (currentHudEffect.timesToPerform > 0 || currentHudEffect.repeat)
                {
                    currentHudEffect.applyEffect(state);
                    if (currentHudEffect.isCompleted)
                    {
                        // A finished effect is reset, loses one run from its count unless the
                        // count is already zero, and the chain moves on to its next effect.
                        currentHudEffect.resetEffect();
                        if (currentHudEffect.timesToPerform > 0)
                        {
                            currentHudEffect.timesToPerform--;
                        }
                        j++;
                    }
                }
                else
                {
                    // if this effect is not supposed to run again, we delete it from list 
                    baseEffectsParallelList[i].RemoveAt(j);
                }
                // After a removal, j already points at the following effect; past the end it wraps
                // to 0, so a chain loops until its effects are used up. Example: a chain of a
                // delay and a move, each set to run once. The delay finishes (j becomes 1), then
                // the move finishes (j becomes 2 and wraps to 0). The next update removes the
                // delay, and the one after removes the move and then the empty chain.
                if (j >= baseEffectsParallelList[i].Count)
                {
                    j = 0;
                }
                baseEffectSerialOrder[i] = j;

                if (baseEffectsParallelList[i].Count == 0)
                {
                    baseEffectsParallelList.RemoveAt(i);
                    baseEffectSerialOrder.RemoveAt(i);
                    // Stepping i back makes the loop visit the chain that slid into this slot.
                    i--;
                }
            }

        }
    }
}
