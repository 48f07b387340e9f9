// Stand-in for Xamarin.Essentials (the served build only throws off a device): values kept in JSON files under FileSystem.AppDataDirectory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        private static string _appDataDirectory;

        /// <summary>Defaults to a folder named after the entry assembly under the user's local app data; a host or test may set it.</summary>
        public static string AppDataDirectory
        {
            get => _appDataDirectory ??= Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Assembly.GetEntryAssembly()?.GetName().Name ?? "app");
            set => _appDataDirectory = value;
        }
    }

    public static class Preferences
    {
        private const string ConstantFileName = "preferences.json";

        public static bool Get(string key, bool defaultValue) =>
            bool.TryParse(JsonFileStore.Get(ConstantFileName, key), out var value) ? value : defaultValue;

        public static string Get(string key, string defaultValue) => JsonFileStore.Get(ConstantFileName, key) ?? defaultValue;

        public static void Set(string key, bool value) => JsonFileStore.Set(ConstantFileName, key, value.ToString());

        public static void Set(string key, string value) => JsonFileStore.Set(ConstantFileName, key, value);
    }

    /// <summary>Kept in a plain JSON file beside the preferences: this machine has no key store.</summary>
    public static class SecureStorage
    {
        private const string ConstantFileName = "securestorage.json";

        public static Task<string> GetAsync(string key) => Task.FromResult(JsonFileStore.Get(ConstantFileName, key));

        public static Task SetAsync(string key, string value)
        {
            JsonFileStore.Set(ConstantFileName, key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => JsonFileStore.Set(ConstantFileName, key, null);
    }

    internal static class JsonFileStore
    {
        private static readonly object Gate = new object();

        public static string Get(string fileName, string key)
        {
            lock (Gate)
            {
                return Load(fileName).TryGetValue(key, out var value) ? value : null;
            }
        }

        /// <summary>Stores the value (null removes the key); returns whether the key was there before.</summary>
        public static bool Set(string fileName, string key, string value)
        {
            lock (Gate)
            {
                var values = Load(fileName);
                var existed = values.Remove(key);
                if (value != null)
                {
                    values[key] = value;
                }

                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, fileName), JsonSerializer.Serialize(values));
                return existed;
            }
        }

        private static Dictionary<string, string> Load(string fileName)
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, fileName);
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }
    }
}
