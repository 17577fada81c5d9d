/*
 * Named boolean user settings mirror the server-side user settings map. Each instance registers
 * itself by name and subscribes to User.Changed. Its cached value changes only when a user change
 * is seen, and then it raises Changed. SetValue does not set the cache; it sends a
 * ModifyUserSystem action and waits for the updated user to come back. SaveLocally writes
 * separately to the local DataStore.
 */
using System;
using System.Collections.Generic;
using drataVio.core;

namespace drataVio.models.types
{
    public class Settings
    {
        public const string VERSION_NAME = "settings.version";

        /// <summary>
        /// Declared before the setting instances because static initializers run in textual order,
        /// so the dictionary exists when each constructor registers itself.
        /// </summary>
        public static readonly Dictionary<string, Settings> instance = new Dictionary<string, Settings>();

        public static readonly Settings MUSIC = new Settings("music");
        public static readonly Settings SOUND = new Settings("sound");
        public static readonly Settings AMBIENCE = new Settings("ambience");
        public static readonly Settings BUILDING_LEVEL = new Settings("buildingLevel");
        public static readonly Settings PUSH_MESSAGES = new Settings("pushMessages");
        public static readonly Settings FRIENDLIST = new Settings("friendlist");
        public static readonly Settings INFO_OVERLAY = new Settings("info");
        public static readonly Settings CHAT_GLOBAL = new Settings("chat_global");
        public static readonly Settings QUEST_TRACKING = new Settings("questTracking");

        private readonly string _name;
        private bool _value;

        public event Action<bool> Changed;

        /// <summary>
        /// Local storage key, for example "settings.music".
        /// </summary>
        public string dataStoreName => "settings." + _name;

        private Settings(string name)
        {
            // Starts as false until the first user change supplies the stored value.
            _name = name;
            _value = false;

            User.Changed += UserChanged;

            instance[name] = this;
        }

        public override string ToString()
        {
            return _name;
        }

        public void ToggleValue()
        {
            SetValue(!_value);
        }

        /// <summary>
        /// Requires a loaded user; asking for the current value sends nothing. The action sends "1"
        /// or "0", and _value only follows once the changed user arrives through UserChanged.
        /// </summary>
        public void SetValue(bool value)
        {
            if (Models.user == null)
                throw new InvalidOperationException("user model not available");
            if (value == _value)
                return;

            new core.actions.ModifyUserSystem(_name, value ? "1" : "0").Run();
        }

        public bool IsEnabled()
        {
            return _value;
        }

        private void UserChanged()
        {
            // A missing key leaves newValue false, so an absent setting reads as disabled.
            Models.user.settings.TryGetValue(_name, out bool newValue);
            // Changed fires only on a real change, not on every user update.
            if (newValue != _value)
            {
                _value = newValue;
                Changed?.Invoke(_value);
            }
        }

        /// <summary>
        /// Stores true as 1 and false as 0 under dataStoreName, apart from the server-side value.
        /// </summary>
        public void SaveLocally(bool val)
        {
            DataStore.SetInt(dataStoreName, val ? 1 : 0);
        }

        public void SaveLocally(int val)
        {
            DataStore.SetInt(dataStoreName, val);
        }
    }
}
