/*
 * Shows a menu screen listing the active player's achievements, each as its title followed by its
 * description once done or "Not Completed" otherwise. Initiallize puts one placeholder entry in
 * the list before base initialization. Entering rebuilds the list from the player's achievements
 * each time the screen is entered and selects the first entry.
 */
using Xen.Graphics;
using Microsoft.Xna.Framework;
using GameEngine.Achievements;

namespace GameEngine
{
    public class AchievementsMenu : MenuScreen
    {
        public AchievementsMenu()
            : base("Achievements")
        {

        }

        public override void Initiallize()
        {
            // Gives the base initialization a non-empty entry list; Entering clears this
            // placeholder.
            EntryList.Add(new EntryDummy());
            base.Initiallize();
        }

        public override void Entering(PlayerInformation playerInformation)
        {

            Core.MusicEngine.PlayMusic("AchievementsMenu");
            base.Entering(playerInformation);
            // Cleared after base.Entering and rebuilt on every entry, so completion status is
            // current each time the menu opens.
            EntryList.Clear();
            foreach (MyAchievement a in activePlayer.Achievements.Achievements)
            {
                EntryList.Add(new EntryAchievementStatus(a, Vector2.Zero));
            }


            SelectedEntryIndex = 0;
            // Assumes the player has at least one achievement; with none, there is no entry at
            // index 0.
            EntryList[0].Selected = true;
        }


    }

    public abstract class SimpleEntry : MenuEntry
    {

        public string Text;

        public SimpleEntry(MenuScreen ownerMenu)
            : base(ownerMenu)
        {
            Text = "";
        }

        public SimpleEntry(MenuScreen ownerMenu, string name, string text, Vector2 position)
            : base(ownerMenu, name, position)
        {
            Text = text;
        }

        public override void PreDraw(Xen.FrameState state)
        {
            // Rebuilds the drawn text from Name and Text on every PreDraw, so later changes to
            // Text show on the next frame.
            _entryText.SetText(TextToDraw = Name + Text);
            base.PreDraw(state);
        }
    }

    public class EntryDummy : SimpleEntry
    {
        public EntryDummy()
            : base(AllMenus.AchievementsMenu)
        {
        }
    }

    public class EntryAchievementStatus : MenuEntry
    {
        MyAchievement achievement;

        public EntryAchievementStatus(MyAchievement achievement_, Vector2 Position)
            : base(AllMenus.AchievementsMenu, achievement_.Title + ": " + (achievement_.IsDone ? achievement_.Description : "Not Completed"), Position)
        {
            achievement = achievement_;
        }
    }
}
