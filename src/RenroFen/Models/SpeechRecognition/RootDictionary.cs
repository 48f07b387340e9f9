/*
 * Maps a JSON document whose "words" array lists ids, each with its spoken terms.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenroFen.Models.SpeechRecognition
{
    public class RootDictionary
    {
        [JsonProperty("words")] public List<Word> Words { get; set; }
    }

    public class Word
    {
        public string Id { get; set; }

        public List<string> VocalTerms { get; set; }
    }
}
