/*
 * Wraps an ISpeechService to turn spoken input into a ParsedPhrase, map token ids of a given
 * SpeechTokenType to labels, and stop listening, with the option of ending the session.
 */
using RenroFen.Models.SpeechRecognition;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface ITextRecognitionService
    {
        ISpeechService SpeechService { get; }

        Task InitialiseAsync();
        Task<ParsedPhrase> DetectSpeechAsync();
        string GetLabelFromId(string id, SpeechTokenType type);
        void StopListening(bool endSession = false);
    }
}
