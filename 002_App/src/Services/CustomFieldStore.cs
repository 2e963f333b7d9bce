using Microsoft.Win32;

namespace Services
{
    /// <summary>
    /// Named text values kept for the current user under one registry key (the key path given to
    /// the constructor, below HKEY_CURRENT_USER); the custom field rename dialog keeps the names of
    /// the custom fields here.
    /// </summary>
    public class CustomFieldStore
    {
        private readonly string keyPath;

        public CustomFieldStore(string keyPath)
        {
            this.keyPath = keyPath;
        }

        /// <summary>
        /// The stored text, or defaultValue when the key or the value is missing.
        /// </summary>
        public string GetValue(string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue) as string;
            }
        }

        public void SetValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(name, value);
            }
        }

        public void RemoveValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath, true))
            {
                if (key != null)
                    key.DeleteValue(name, false);
            }
        }
    }
}
