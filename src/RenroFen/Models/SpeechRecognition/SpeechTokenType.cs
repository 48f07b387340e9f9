/*
 * Kinds of tokens recognized in speech: application, location, caliber, size.
 */
namespace RenroFen.Models.SpeechRecognition
{
    public enum SpeechTokenType
    {
        Undefined,
        Application,
        Location,
        Caliber,
        Size
    }
}
