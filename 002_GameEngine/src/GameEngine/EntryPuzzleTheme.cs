/*
 * Play-menu entry that lists puzzle themes by their MediaTheme names, or only Trial in trial mode.
 * UpdateAllowUnsolved rebuilds the list and leaves out theme 0 when unsolved media is not allowed.
 * Because of that, the chosen theme is read back by parsing its name rather than by casting the
 * index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xen;
using GameEngine.GlobalComponents;

namespace GameEngine
{
    internal class EntryPuzzleTheme : MultipleValueEntry<string>
    {
        private HudAnnounce _announceTrialTheme;
        public EntryPuzzleTheme(Vector2 Position, bool allowUnsolved) : base(AllMenus.PlayMenu, "Theme: ", Position)
        {
            UpdateAllowUnsolved(allowUnsolved);

            if (allowUnsolved)
            {
                ValueIndex = 0;
            }else
            {
                // Without theme 0 in the list, the entry starts on the last listed theme instead
                // of the first.
                ValueIndex = ValueList.Count - 1;
            }
            
        }

        public override void OnSelect()
        {
            OnRight();
        }

        public override void OnLeft()
        {
            // In trial mode the list holds one value, so the base call changes nothing and the
            // press only shows the announcement.
            base.OnLeft();
            if (Guide.IsTrialMode)
            {
                DoTrialThemeAnnounce();
            }
        }

        public override void OnRight()
        {
            base.OnRight();
            if (Guide.IsTrialMode)
            {
                DoTrialThemeAnnounce();
            }
        }

        private void DoTrialThemeAnnounce()
        {
            // A new announcement is created only when none exists or the last one has faded, so
            // repeated presses do not stack them.
            if (_announceTrialTheme == null || _announceTrialTheme.HasFadedOut)
            {
                _announceTrialTheme = new HudAnnounce(
                    new HudAnnounceConfig
                    {
                        AnnounceText = "Unlock game to play with all themes",
                        AnnounceType = AnnounceType.MiscBottomLeft
                    });
                Core.GlobalManager.AddGameObject(_announceTrialTheme);
            }
        
        }

        public MediaTheme getPuzzleTheme()
        {
            if(Guide.IsTrialMode)
            {
                return MediaTheme.Trial;
            }
            else
            {
                MediaTheme mediaTheme;
                try
                {
                    // Case-sensitive parse of the listed name; a failure is rethrown with the
                    // original exception as its inner exception.
                    mediaTheme = (MediaTheme)System.Enum.Parse(typeof(MediaTheme), ValueList[ValueIndex], false);
                }
                catch(System.Exception e)
                {
                    throw new System.Exception("Could not parse incorrect theme.", e);
                }
                return mediaTheme;
            }
        
        }

        public void UpdateAllowUnsolved(bool allowUnsolved)
        {
            ValueList.Clear();

            if(Guide.IsTrialMode)
            {
                ValueList.Add("Trial");
            }else
            {
                for (int i = 0; i < (int)MediaTheme.NumOfThemes; i++)
                {
                    // Theme 0 is kept only when allowUnsolved is set; every other index below
                    // NumOfThemes is listed.
                    if (i == 0 && allowUnsolved || i != 0)
                    {
                        ValueList.Add(((MediaTheme)i).ToString());
                    }
                }
            }

            // Resets to the first value, so a caller that wants to keep its position must restore
            // ValueIndex afterwards.
            ValueIndex = 0;
        }
    }


}
