// Stand-in for Xamarin.Essentials Preferences and SecureStorage: the values are kept in one JSON
// file per app, essentials.json in FileSystem.AppDataDirectory.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The app's private folder; the host sets it before the app starts.</summary>
        public static string AppDataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), AppInfo.PackageName);
    }

    static class AppStore
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "essentials.json");

        /// <summary>Reads the file, lets the action change the section, and writes it back when changed.</summary>
        public static T Use<T>(string section, Func<JObject, T> action, bool write)
        {
            lock (gate)
            {
                var root = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                if (!(root[section] is JObject values))
                    root[section] = values = new JObject();
                var result = action(values);
                if (write)
                {
                    Directory.CreateDirectory(FileSystem.AppDataDirectory);
                    File.WriteAllText(FilePath, root.ToString());
                }
                return result;
            }
        }
    }

    public static class Preferences
    {
        static string Section(string sharedName) => "preferences:" + (sharedName ?? "");

        static T Get<T>(string key, T defaultValue, string sharedName) =>
            AppStore.Use(Section(sharedName), v => v.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue, false);

        static void Set<T>(string key, T value, string sharedName) =>
            AppStore.Use(Section(sharedName), v => v[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value), true);

        public static string Get(string key, string defaultValue) => Get<string>(key, defaultValue, null);
        public static int Get(string key, int defaultValue) => Get<int>(key, defaultValue, null);
        public static bool Get(string key, bool defaultValue) => Get<bool>(key, defaultValue, null);

        public static void Set(string key, string value) => Set<string>(key, value, null);
        public static void Set(string key, int value) => Set<int>(key, value, null);
        public static void Set(string key, bool value) => Set<bool>(key, value, null);

        public static void Remove(string key) => AppStore.Use(Section(null), v => v.Remove(key), true);

        public static void Clear(string sharedName) => AppStore.Use(Section(sharedName), v => { v.RemoveAll(); return 0; }, true);
    }

    /// <summary>
    /// Values sit as plain text in the JSON file. Xamarin.Essentials on Android encrypts them with
    /// a key from the Android keystore.
    /// </summary>
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) =>
            Task.FromResult(AppStore.Use("secure", v => (string)v[key], false));

        public static Task SetAsync(string key, string value)
        {
            AppStore.Use("secure", v => v[key] = value, true);
            return Task.CompletedTask;
        }
    }
}
