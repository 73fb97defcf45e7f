/*
 * Holds the saved photobook progress. It records the photo whose cards are being collected, the
 * card count for that photo, the photos whose cards are all collected but whose puzzle is still
 * open, and the photos whose puzzle is finished. Json.NET reads and writes the private fields
 * under short keys, while callers use the properties. The scalar setters call Assert.InWriteMode
 * before assigning, and the two lists are reached through GameStateList wrappers built over the
 * serialized list fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class PhotobookState
    {

        [JsonProperty("current")]
        private string currentPhotoId;

        [JsonProperty("cards")]
        private int collectedCards;

        [JsonProperty("puzzles")]
        private List<string> puzzles = new List<string>();

        [JsonProperty("photos")]
        private List<string> completedPhotos = new List<string>();

        [JsonIgnore]
        public string CurrentPhotoId
        {
            get
            {
                return currentPhotoId;
            }
            set
            {
                Assert.InWriteMode();
                currentPhotoId = value;
            }
        }

        [JsonIgnore]
        public int CollectedCards
        {
            get
            {
                return collectedCards;
            }
            set
            {
                Assert.InWriteMode();
                collectedCards = value;
            }
        }

        [JsonIgnore]
        public GameStateList<string> Puzzles { get; private set; }

        [JsonIgnore]
        public GameStateList<string> CompletedPhotos { get; private set; }

        public PhotobookState()
        {
            CreateGameStateLists();
        }

        /// <summary>
        /// Json.NET calls this once loading is done, so both wrappers are built again over the list
        /// fields as they stand after the load.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            CreateGameStateLists();
        }

        private void CreateGameStateLists()
        {
            Puzzles = new GameStateList<string>(puzzles);
            CompletedPhotos = new GameStateList<string>(completedPhotos);
        }
    }
}
