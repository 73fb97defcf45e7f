/*
 * Stores one scene's progress under short Json.NET keys: its id, stars, clues, mastery points
 * toward the next star and high score. The setters call Assert.InWriteMode before assigning. A new
 * SceneState starts with 5 stars and 2 clues, and SceneStateService.Unlock overwrites these with
 * zeros for newly unlocked scenes.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SceneState
    {
        [JsonProperty("id")]
        private string id;

        [DefaultValue(5)]
        [JsonProperty("st")]
        private int stars = 5;

        [DefaultValue(2)]
        [JsonProperty("cl")]
        private int clues = 2;

        /// <summary>
        /// Points earned toward the next star; when a star is awarded, SceneStateService carries
        /// any surplus over.
        /// </summary>
        [DefaultValue(0)]
        [JsonProperty("mas")]
        private long masteryToNextStar;

        /// <summary>
        /// Best single total score, not counting booster points.
        /// </summary>
        [DefaultValue(0)]
        [JsonProperty("hs")]
        private long highscore;


        /// <summary>
        /// Old keys, read only by MigrateScenesStateForBetterCompression, which moves them into
        /// the stars and clues and zeroes them; kept so older saves still load.
        /// </summary>
        [JsonProperty("str"), DefaultValue(0)]
        public int stars_v1;

        [JsonProperty("clu"), DefaultValue(0)]
        public int clues_v1;

        /// <summary>
        /// This is not saved. SceneStateService fills it on Init and Unlock, and the extension
        /// methods read the clue counts, mastery requirements and scene type from it.
        /// </summary>
        [JsonIgnore]
        public SceneConfig Config = new SceneConfig();

        public SceneState()
        {
        }

        [JsonIgnore]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                Assert.InWriteMode();
                id = value;
            }
        }

        [JsonIgnore]
        public int Stars
        {
            get
            {
                return stars;
            }
            set
            {
                Assert.InWriteMode();
                stars = value;
            }
        }

        [JsonIgnore]
        public long MasteryToNextStar
        {
            get
            {
                return masteryToNextStar;
            }
            set
            {
                Assert.InWriteMode();
                masteryToNextStar = value;
            }
        }

        [JsonIgnore]
        public long Highscore
        {
            get
            {
                return highscore;
            }
            set
            {
                Assert.InWriteMode();
                highscore = value;
            }
        }

        [JsonIgnore]
        public int Clues
        {
            get
            {
                return clues;
            }
            set
            {
                Assert.InWriteMode();
                clues = value;
            }
        }
    }
}
