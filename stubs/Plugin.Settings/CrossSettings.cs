// Stand-in for Plugin.Settings (Xam.Plugins.Settings), which no registry serves here: values persist
// in the named file in the stand-in device's private folder ($ANDROID_STORAGE/data, else a folder in
// the temp dir). Only the members the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        int GetValueOrDefault(string key, int defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);

        bool AddOrUpdateValue(string key, bool value, string fileName = null);

        bool AddOrUpdateValue(string key, int value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        /// <summary>
        /// This is fixed at true, whereas the real property is false on a platform that has no
        /// implementation.
        /// </summary>
        public static bool IsSupported => true;

        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        private readonly object _sync = new object();

        /// <summary>
        /// On Android the real plugin keeps these values in SharedPreferences, which fileName
        /// names, and not in a JSON file.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value, fileName);

        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value, fileName);

        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value, fileName);

        private T Get<T>(string key, T defaultValue, string fileName)
        {
            lock (_sync)
            {
                var values = Read(fileName);
                return values.TryGetValue(key, out var value) && value != null
                    ? (T)Convert.ChangeType(value, typeof(T))
                    : defaultValue;
            }
        }

        private bool Set(string key, object value, string fileName)
        {
            lock (_sync)
            {
                var values = Read(fileName);
                values[key] = value;
                var path = PathOf(fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        private static Dictionary<string, object> Read(string fileName)
        {
            var path = PathOf(fileName);
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                : new Dictionary<string, object>();
        }

        private static string PathOf(string fileName)
        {
            var device = Environment.GetEnvironmentVariable("ANDROID_STORAGE");
            if (string.IsNullOrEmpty(device))
            {
                device = Path.Combine(Path.GetTempPath(), "privirex-device");
            }
            return Path.Combine(device, "data", fileName ?? "settings");
        }
    }
}
