// Stand-in for Acr.UserDialogs (not served here): the library's log, written from the app's callers.
using System;

namespace Acr.UserDialogs.Infrastructure
{
    /// <summary>Writes each line to standard error under its tag.</summary>
    public static class Log
    {
        public static void Debug(string tag, string message) => Console.Error.WriteLine($"D/{tag}: {message}");
    }
}
