/*
 * Flies a menu camera around a vertical column of chips so it faces a chosen chip.
 * SetNextCameraTarget builds a target CameraState: the position lies at camRadius along the chip's
 * facing direction, the look-at point is shifted sideways, and the rotation is measured from the
 * previous target's direction. It then queues a CameraEffect that starts from the newest move in
 * progress. Each Update advances every queued effect, copies the newest effect's current state
 * into the camera, and drops finished effects from the front. Each CameraEffect eases rotation,
 * height and look-at along a speed curve over its duration.
 */
using System;
using System.Collections.Generic;
using Xen;
using Xen.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


namespace GameEngine.Menus.MenuLayouts
{
    // helper class to store camera stuff
    class CameraState
    {
        public Vector3 position;
        public Vector3 lookAt;
        public Vector3 up;
        public Quaternion rotation;

        /// <summary>
        /// Defaults use Z as up, matching the vertical column.
        /// </summary>
        public CameraState()
        {
            position = Vector3.Zero;
            lookAt = Vector3.Zero;
            up = Vector3.UnitZ;
            rotation = Quaternion.Identity;
        }

        /// <summary>
        /// All fields are value types, so the copy does not change when the original does.
        /// </summary>
        public CameraState GetCopy()
        {
            CameraState copy = new CameraState();
            copy.position = this.position;
            copy.lookAt = this.lookAt;
            copy.up = this.up;
            copy.rotation = this.rotation;
            return copy;
        }

    }

    /// <summary>
    /// One timed move from lastCamState to targetCamState; currentCamState is rewritten on each
    /// UpdateEffect and read by the owner.
    /// </summary>
    class CameraEffect : IContentOwner
    {
        private CameraState lastCamState;
        public CameraState currentCamState;
        public CameraState targetCamState { get; private set; }

        public bool isComplete = false;

        private string curveName;
        private float motionDuration;
        private float cameraElapsedTime = 0;
        /// <summary>
        /// Maps normalized time in [0, 1] to motion progress; the same value drives rotation,
        /// height and look-at.
        /// </summary>
        private Curve cameraSpeedCurve;

        public CameraEffect(string curveName, float effectDuration, CameraState lastCameraState, CameraState targetCameraState)
        {
            this.curveName = curveName;
            this.motionDuration = effectDuration;
            this.lastCamState = lastCameraState;
            this.currentCamState = new CameraState();

            this.targetCamState = targetCameraState;

            // Uses the shared curve when GraphicsEngine has one; otherwise LoadContent loads
            // "Menus\" + curveName synchronously before the constructor returns.
            if (Core.GraphicsEngine.CameraSpeedCurve == null)
                Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
            else
                cameraSpeedCurve = Core.GraphicsEngine.CameraSpeedCurve;
        }

        // Update
        // ---------

        public void UpdateEffect(UpdateState state)
        {
            // Elapsed time may exceed the duration; the clamp holds the final pose, and isComplete
            // is set only after this frame's pose is written.
            cameraElapsedTime += state.DeltaTimeSeconds;

            updateCameraPosition(state);
            updateCameraLookAt();
            updateCameraUp();

            if (cameraElapsedTime >= motionDuration)
                isComplete = true;
        }

        /// <summary>
        /// Rotation is slerped from identity to the target rotation, and the last position is
        /// rotated by it, so the camera orbits the Z axis at its old horizontal distance. For
        /// example, progress 0.5 of a 90° target rotation gives 45°. Height is lerped separately.
        /// </summary>
        private void updateCameraPosition(UpdateState state)
        {
            float totalTime = motionDuration;
            float timeEvaluation = MathHelper.Clamp(cameraElapsedTime / totalTime, 0, 1);
            float speedEvaluation = cameraSpeedCurve.Evaluate(timeEvaluation);

            currentCamState.rotation = Quaternion.Slerp(Quaternion.Identity, targetCamState.rotation, speedEvaluation);

            currentCamState.position = Vector3.Transform(lastCamState.position, currentCamState.rotation);
            currentCamState.position.Z = MathHelper.Lerp(lastCamState.position.Z, targetCamState.position.Z, speedEvaluation);
        }

        private void updateCameraLookAt()
        {
            float totalTime = motionDuration;
            float timeEvaluation = MathHelper.Clamp(cameraElapsedTime / totalTime, 0, 1);
            currentCamState.lookAt = Vector3.Lerp(lastCamState.lookAt, targetCamState.lookAt, cameraSpeedCurve.Evaluate(timeEvaluation));
            // Forcing the look-at height to the camera height keeps the view direction horizontal.
            currentCamState.lookAt.Z = currentCamState.position.Z;
        }


        private void updateCameraUp()
        {
            currentCamState.up = Vector3.UnitZ;
        }

        public void LoadContent(ContentState state)
        {
            cameraSpeedCurve = state.Load<Curve>(@"Menus\" + curveName);
        }
    }

    // helper class to help camera it its motion
    public class CameraColumnChips : IUpdate
    {
        public Camera3D camera;
        
        /// <summary>
        /// Oldest move first; every entry is advanced, but only the last one positions the camera.
        /// </summary>
        private List<CameraEffect> camEffectList;
        
        /// <summary>
        /// Horizontal distance from the column axis used for every target position.
        /// </summary>
        private float camRadius;

        private CameraState currentCamState;
        private CameraState targetCamState;

        /// <summary>
        /// Final destination of the newest queued move, or the camera's own position when nothing
        /// is queued.
        /// </summary>
        public Vector3 TargetPosition
        {
            get
            {
                return (camEffectList.Count > 0)
                       ? camEffectList[camEffectList.Count - 1].targetCamState.position
                       : camera.Position;
            }
        }

        private float columnHeight;
        private float columnRadius;

        public CameraColumnChips(float camRadius, float columnHeight_, float columnRadius_)
        {
            camera = new Camera3D();
            
            columnHeight = columnHeight_;
            columnRadius = columnRadius_;

            camera.Projection.NearClip = 0.1f;
            camera.Projection.FarClip = 80;

            camEffectList = new List<CameraEffect>();

            this.camRadius = camRadius;

            currentCamState = new CameraState();
            // Starts on the +X axis at camRadius, looking at the origin.
            currentCamState.position = new Vector3(camRadius, 0, 0);
            currentCamState.lookAt = Vector3.Zero;
            currentCamState.up = Vector3.UnitZ;
            currentCamState.rotation = Quaternion.Identity;

            targetCamState = new CameraState();
            // Both fields now refer to the same object until SetNextCameraTarget assigns a new
            // target.
            targetCamState = currentCamState;

            camera.LookAt(currentCamState.lookAt, currentCamState.position, currentCamState.up);
        }

        public UpdateFrequency Update(UpdateState state)
        {
            // Older moves keep advancing, so their completion timers run even though they no
            // longer drive the camera.
            foreach(CameraEffect camEffect in camEffectList){
                camEffect.UpdateEffect(state);
            }

            if (camEffectList.Count > 0)
            {
                // Holds a reference to the newest effect's state object, not a copy.
                currentCamState = camEffectList[camEffectList.Count - 1].currentCamState;
            }

            // clean up
            bool hasChanged;
            // Removes finished effects only from the front; a finished move queued behind an
            // unfinished one waits until those before it are removed.
            do
            {
                hasChanged = false;
                if (camEffectList.Count > 0)
                {
                    if (camEffectList[0].isComplete)
                    {
                        camEffectList.RemoveAt(0);
                        hasChanged = true;
                    }
                }
            } while (hasChanged);

            // The camera is re-aimed every frame, even with no effects queued.
            camera.LookAt(currentCamState.lookAt, currentCamState.position, currentCamState.up);
            
            return UpdateFrequency.Medium;
        }

        /// <summary>
        /// Queues a move so the camera faces targetChip. Random layouts count as not face-centred,
        /// and that choice affects the look-at offset angle.
        /// </summary>
        public void SetNextCameraTarget(CubeDTDrawer targetChip, MenuLayoutIndex layoutIndex)
        {
            // calculate target state
            bool isFaceCentered = (layoutIndex == MenuLayoutIndex.Random) ? false : true;

            CameraState startState = new CameraState();

            // calculate look at
            startState.lookAt = targetChip.Position;
            
            // calculate position
            startState.position = Vector3.Transform(Vector3.Forward, targetChip.Orientation) * camRadius;
            // The camera takes the chip's height.
            startState.position.Z = targetChip.Position.Z;

            // this is used so that the letters does not fall out of the creen
            Vector3 dirTarget = targetCamState.position;
            // Both directions are flattened to the XY plane before normalizing, so the rotation
            // between them is about Z only.
            Vector3 dirStart = startState.position;

            dirTarget.Z = 0;
            dirStart.Z = 0;

            dirTarget.Normalize();
            dirStart.Normalize();

            // calculate rotation
            startState.rotation = MyMathHelper.GetRotationBetweenVectors(dirTarget, dirStart);

            // para passar entre o 0 e o 2pi
            float sign = Math.Sign(startState.rotation.Z);
            startState.rotation.W *= sign;
            startState.rotation.Z *= sign;

            // Duration in seconds. For example, a distance of 10 with columnRadius 4 and
            // columnHeight 20 gives 5 + 10 × 0.2 = 7 s.
            float time = 5 + Vector3.Distance(targetCamState.position, startState.position) * (columnRadius / columnHeight);
            
            // calculate look at avoid collision 
            float angle;
            Vector3 offsetCenter = (startState.lookAt - startState.position);
            float dist = offsetCenter.Length();

            
            // A horizontal direction perpendicular to the camera-to-chip line, used to push the
            // look-at point sideways.
            Vector3 perpendicular = Vector3.Cross(Vector3.UnitZ, offsetCenter);
            perpendicular.Normalize();
            if (layoutIndex == MenuLayoutIndex.Music )
                angle = Core.GraphicsEngine.IsLowResolution ?MathHelper.ToRadians(65) : MathHelper.ToRadians(45);
            else if (layoutIndex == MenuLayoutIndex.PostGame && Core.GraphicsEngine.IsLowResolution)
                angle = MathHelper.ToRadians(26);
            else if (layoutIndex == MenuLayoutIndex.Credits && Core.GraphicsEngine.IsLowResolution)
                angle = MathHelper.ToRadians(26);
            else if (layoutIndex == MenuLayoutIndex.BuyGame && Core.GraphicsEngine.IsLowResolution)
                angle = MathHelper.ToRadians(13);
            else if (layoutIndex == MenuLayoutIndex.Random && Core.GraphicsEngine.IsLowResolution)
                angle = MathHelper.ToRadians(13);
            else if (isFaceCentered)
                angle = Core.GraphicsEngine.IsLowResolution ? MathHelper.ToRadians(15) : MathHelper.ToRadians(15) ;
            else
                angle = MathHelper.ToRadians(45);

            // Shifting the look-at by dist × tan(angle) puts the chip angle radians off the view
            // centre; for example, at distance 10 and 45° the shift is 10.
            perpendicular *= dist  * (float)(Math.Tan(angle));
            startState.lookAt += perpendicular;

            // check if there is another effect in progress to set as start
            CameraState oldState;
            // Reusing the in-flight effect's state object means that while the older effect still
            // runs, the new effect's start point keeps moving with it. The copy in the other
            // branch fixes the start.
            if ( camEffectList.Count > 0) {
                oldState   = camEffectList[camEffectList.Count - 1].currentCamState;
            } else {
                oldState   = currentCamState.GetCopy();
            }
           
            // The curve name is used only when no shared speed curve is loaded.
            CameraEffect newEffect = new CameraEffect("MenuCameraSpeed", time, oldState,startState);
            camEffectList.Add(newEffect);

            // save new target
            targetCamState = startState;

        } // end set target 

    } // end class
} // end namespace
