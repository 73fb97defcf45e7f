using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A photo of the photobook: it belongs to a character, becomes available with its chapter,
    /// is unlocked by collecting CardsRequired character cards and then solved as a puzzle of
    /// PuzzlePieces pieces.
    /// </summary>
    public class PhotoConfig
    {
        [JsonProperty("id")]
        public string PhotoId;

        [JsonProperty("character")]
        public string CharacterId;

        [JsonProperty("chapter")]
        public int ChapterNumber;

        [JsonProperty("cards")]
        public int CardsRequired;

        [JsonProperty("pieces")]
        public int PuzzlePieces;
    }
}
