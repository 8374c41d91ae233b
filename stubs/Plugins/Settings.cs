// Stand-in for Plugin.Settings (CrossSettings, ISettings): the device's key-value store, kept in
// memory for the life of the process.
using System;
using System.Collections.Generic;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        /// <summary>The stored value of key, or defaultValue when none is stored.</summary>
        T GetValueOrDefault<T>(string key, T defaultValue = default(T), string fileName = null);

        /// <summary>Stores value under key; returns true.</summary>
        bool AddOrUpdateValue<T>(string key, T value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new SettingsImplementation());

        public static ISettings Current => _current.Value;
    }

    public class SettingsImplementation : ISettings
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        // Each settings file is its own space of keys.
        static string FullKey(string key, string fileName) => (fileName ?? string.Empty) + "/" + key;

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T), string fileName = null)
        {
            lock (_values)
            {
                return _values.TryGetValue(FullKey(key, fileName), out var value) && value is T typed ? typed : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value, string fileName = null)
        {
            lock (_values)
            {
                _values[FullKey(key, fileName)] = value;
            }
            return true;
        }
    }
}
