/*
 * Detects a fixed controller button sequence and, when it is finished, marks the achievement done,
 * announces it and saves the player's achievements. The constructor registers the instance with
 * the engine's update manager, and Update asks to be called at the half 30 Hz rate. Each call
 * turns the buttons newly pressed in that update into a single code and feeds it to a step
 * counter. CheckDone only reports the IsDone flag, so the score plays no part. Player must be
 * assigned before input is read; until then every update yields code 0 and nothing advances.
 */
using Microsoft.Xna.Framework;
using Xen;
using Xen.Input;
using Xen.Input.State;
using System.Xml.Serialization;

namespace GameEngine.Achievements
{
    public class AchievementCode : MyAchievement, IUpdate
    {
        /// <summary>
        /// Assigned from outside; XmlIgnore keeps it out of the serialized achievement.
        /// </summary>
        [XmlIgnore]
        public PlayerInformation Player;

        /// <summary>
        /// Index of the next expected code; 10 means the whole sequence was entered, and 11 means
        /// the unlock has already run.
        /// </summary>
        [XmlIgnore]
        private int _codeState = 0;

        public AchievementCode()
            : base("The code", "You have performed \"The Code\".")
        {
            // Registration happens in the constructor, so every instance, including one built by
            // XmlSerializer through this parameterless constructor, starts receiving updates.
            Core.GameEngine.UpdateManager.Add(this);
        }

        public override bool CheckDone(PlayerScore score)
        {
            return IsDone;
        }

        public UpdateFrequency Update(UpdateState state)
        {
            CrazyStateMachine(state);
            return UpdateFrequency.HalfUpdate30hz;
        }

        /// <summary>
        /// Advances through the sequence
        /// up, up, down, down, left, right, left, right, B, A.
        /// A wrong button press starts the sequence over.
        /// </summary>
        /// <param name="state"></param>
        public void CrazyStateMachine(UpdateState state)
        {
            // Once done, input is no longer examined.
            if (IsDone) return;

            // Expected code for each step, using GetKeyCode's weights: 1 up, 2 down, 4 left, 8
            // right, 32 B, 16 A.
            int[] _allCodes = new int[10]
            {
                1, 1, 
                2, 2, 
                4, 8,
                4, 8, 
                32, 16
            };

            int _buttonCode = GetKeyCode(state);
            if (_codeState < 10)
            {
                if (_allCodes[_codeState] == _buttonCode)
                {
                    _codeState++;
                }
                else
                {
                    // Updates with no new press (code 0) keep progress, and any other mismatch
                    // resets it. For example, up, up, up: at state 2 the expected code is 2 but 1
                    // arrives, so the counter returns to 0 and that third up is not counted as a
                    // first step.
                    if (_buttonCode != 0)
                        _codeState = 0;
                }
            }
            else if (_codeState == 10)
            {
                // Reached on the update after the tenth correct press. Player is non-null here,
                // because advancing needed nonzero codes, which GetKeyCode returns only when a
                // Player is set.
                IsDone = true;
                Player.Achievements.Announce(this);
                Player.SaveAchievements();
                // Moving past 10 means neither branch matches again, so the announce and save run
                // once.
                _codeState++;
            }
        }

        private int GetKeyCode(UpdateState state)
        {
            // With no player there is no controller to read, and 0 counts as no input.
            if (Player == null) return 0;

            PlayerIndex playerIndex = Player.PlayerIndex;
            InputState currentState = state.PlayerInput[playerIndex].InputState;

            // Weights are summed rather than combined as flags: up on the D-pad and the left stick
            // in one update gives 2, the same code as down.
            int returnValue = 0;

            if (currentState.Buttons.DpadUp.OnPressed) returnValue += 1;
            if (currentState.Buttons.LeftStickUp.OnPressed) returnValue += 1;
            if (currentState.Buttons.RightStickUp.OnPressed) returnValue += 1;

            if (currentState.Buttons.DpadDown.OnPressed) returnValue += 2;
            if (currentState.Buttons.LeftStickDown.OnPressed) returnValue += 2;
            if (currentState.Buttons.RightStickDown.OnPressed) returnValue += 2;

            if (currentState.Buttons.DpadLeft.OnPressed) returnValue += 4;
            if (currentState.Buttons.LeftStickLeft.OnPressed) returnValue += 4;
            if (currentState.Buttons.RightStickLeft.OnPressed) returnValue += 4;

            if (currentState.Buttons.DpadRight.OnPressed) returnValue += 8;
            if (currentState.Buttons.LeftStickRight.OnPressed) returnValue += 8;
            if (currentState.Buttons.RightStickRight.OnPressed) returnValue += 8;

            if (currentState.Buttons.A.OnPressed) returnValue += 16;
            if (currentState.Buttons.B.OnPressed) returnValue += 32;

            // Every other listed button adds 64; that never matches an expected code, so it resets
            // progress.
            if (currentState.Buttons.Back.OnPressed) returnValue += 64;
            if (currentState.Buttons.LeftShoulder.OnPressed) returnValue += 64;
            if (currentState.Buttons.LeftStickClick.OnPressed) returnValue += 64;
            if (currentState.Buttons.LeftTrigger.OnPressed) returnValue += 64;
            if (currentState.Buttons.RightShoulder.OnPressed) returnValue += 64;
            if (currentState.Buttons.RightStickClick.OnPressed) returnValue += 64;
            if (currentState.Buttons.RightTrigger.OnPressed) returnValue += 64;
            if (currentState.Buttons.Start.OnPressed) returnValue += 64;
            if (currentState.Buttons.X.OnPressed) returnValue += 64;
            if (currentState.Buttons.Y.OnPressed) returnValue += 64;
          
            return returnValue;
        }
    }
}
