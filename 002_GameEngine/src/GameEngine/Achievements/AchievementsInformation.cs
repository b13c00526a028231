/*
 * Keeps one player's list of achievement objects, checks the unfinished ones against a score and
 * shows a HUD announcement for each newly earned one. SetDefaults builds the list in a fixed
 * order. The class is XML-serialized, but only the list and each entry's IsDone flag are written,
 * so Merge combines a loaded list into a fresh default one by matching Title. Player is not
 * serialized and must be set again before Announce runs, including on the code achievement through
 * SetCodePlayer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using GameEngine.GlobalComponents;

namespace GameEngine.Achievements
{
    /// <summary>
    /// Each concrete achievement type is listed here so XmlSerializer can write and read the
    /// derived entries held in the List&lt;MyAchievement&gt;.
    /// </summary>
    [XmlInclude(typeof(AchievementDoubleTrouble))]
    [XmlInclude(typeof(AchievementCode))]
    [XmlInclude(typeof(AchievementNature))]
    [XmlInclude(typeof(Achievement25))]
    [XmlInclude(typeof(Achievement50))]
    [XmlInclude(typeof(Achievement75))]
    [XmlInclude(typeof(Achievement100))]
    [XmlInclude(typeof(AchievementLandscapes))]
    [XmlInclude(typeof(AchievementAbstract))]
    [XmlInclude(typeof(AchievementFlowers))]
    [XmlInclude(typeof(AchievementUrban))]
    [XmlInclude(typeof(AchievementTime))]
    [XmlInclude(typeof(AchievementSimpleTrouble))]
    [XmlInclude(typeof(AchievementMoves))]
    public class AchievementsInformation
    {
        /// <summary>
        /// Matches the fourteen entries that SetDefaults adds.
        /// </summary>
        public static int AchievmentsCount = 14;

        public List<MyAchievement> Achievements;

        [XmlIgnore]
        public PlayerInformation Player;

        /// <summary>
        /// Used by XmlSerializer; it leaves Player null, and Achievements is filled only by
        /// deserialization.
        /// </summary>
        public AchievementsInformation()
        {
        }

        public AchievementsInformation(PlayerInformation aPlayer)
        {
            Player = aPlayer;
            SetDefaults();
        }

        /// <summary>
        /// Replaces any existing list, so earned flags are lost; the code achievement gets the
        /// current Player, which is null if this runs after the parameterless constructor.
        /// </summary>
        public void SetDefaults()
        {
            Achievements = new List<MyAchievement>();

            Achievements.Add(new AchievementSimpleTrouble());
            Achievements.Add(new AchievementDoubleTrouble());
            Achievements.Add(new AchievementCode() { Player = Player });
            Achievements.Add(new AchievementMoves());
            Achievements.Add(new AchievementTime());
            Achievements.Add(new Achievement25());
            Achievements.Add(new Achievement50());
            Achievements.Add(new Achievement75());
            Achievements.Add(new Achievement100());
            Achievements.Add(new AchievementLandscapes());
            Achievements.Add(new AchievementNature());
            Achievements.Add(new AchievementFlowers());
            Achievements.Add(new AchievementUrban());
            Achievements.Add(new AchievementAbstract());
        }

        public void UpdateAchievements(PlayerScore score)
        {
            foreach (var achievement in Achievements)
            {
                // IsDone is tested first, so CheckDone is never called on an entry that is already
                // earned, and each entry is announced at most once.
                if (!achievement.IsDone && achievement.CheckDone(score))
                {
                    achievement.IsDone = true;
                    Announce(achievement);
                }
            }
        }

        public void SetCodePlayer(PlayerInformation player)
        {
            AchievementCode AchievementCodeL;
            foreach (var achievement in Achievements)
            {
                // Exact type comparison, so a subclass of AchievementCode would not match; only
                // the first match is updated.
                if (achievement.GetType() == typeof(AchievementCode))
                {
                    AchievementCodeL = (AchievementCode)achievement;
                    AchievementCodeL.Player = player;
                    break;
                }
            }
        }

        public void Announce(MyAchievement achievement)
        {
            var announceConfig = new HudAnnounceConfig()
            {
                AnnounceText = Player.GamerTag + MenuStringManager.StringProcess(" earned - " + achievement.Title),
                AnnounceType = AnnounceType.Misc,
                Position = new Microsoft.Xna.Framework.Vector2(0.85f, 0.84f),
                AnchorPoint = AnchorPoint.Right
            };
            Core.GlobalManager.AddGameObject(new HudAnnounce(announceConfig));
        }

        /// <summary>
        /// One-way merge: a loaded done flag marks the local entry done, but a done local entry is
        /// never cleared. Loaded entries whose Title matches nothing are ignored. Because Title is
        /// not serialized, a loaded entry's Title is whatever its construction set.
        /// </summary>
        public void Merge(AchievementsInformation loadedAchievementsInformation)
        {
            foreach (var achievement in Achievements)
            {
                if (!achievement.IsDone)
                {
                    foreach (var loadedAchievement in loadedAchievementsInformation.Achievements)
                    {
                        if (achievement.Title == loadedAchievement.Title)
                        {
                            if(loadedAchievement.IsDone) achievement.IsDone = true;
                            break;
                        }
                    }
                }
            }
        }
    }
    
    public abstract class MyAchievement
    {
        public bool IsDone;

        [XmlIgnore]
        public string Title;
        [XmlIgnore]
        public string Description;

        /// <summary>
        /// Internal, so derived achievement types can only be declared in this assembly.
        /// </summary>
        internal MyAchievement(string title, string description)
        {
            IsDone = false;
            Title = title;
            Description = description;
        }

        public abstract bool CheckDone(PlayerScore playerScore);
    }
}
