/*
 * Keeps key/value settings from a table whose name is passed in, holds them in memory, and writes
 * each change back at once. The constructor loads all rows of that table into a keyed collection.
 * Getters return the caller's default when a key is absent. The flag and optional-integer setters
 * remove a key when its value equals the default, so only differing values stay stored.
 */
namespace App.Import
{
    using System;
    using System.Data;
    using App.Bootstrap;
    using Expressions;
    using Mapping;
    using Sql;

    /// <summary>
    /// Configurações de um contexto.
    /// </summary>
    public class ProfileSettings
    {
        /// <summary>
        /// Confgurações do contexto.
        /// </summary>
        private SettingTable ContextSetting;

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        /// <param name="idSpots">Código do spot.</param>
        public ProfileSettings(string idSpots)
        {
            // The select has no condition, so every row of the named table is loaded.
            DataTable loadedSettings =
                AppBootstrap.CurrentSession()
                .QueryTable(QueryFactory.CreateSelect(idSpots, (SqlCondition)null));

            this.ContextSetting = new SettingTable(new DataView(loadedSettings));
        }

        /// <summary>
        /// Salva a configuração.
        /// </summary>
        /// <param name="property">Propriedade.</param>
        /// <param name="value">Valor.</param>
        public void SetValue(string property, string value)
        {
            SettingEntry loadedSetting = null;

            // An existing entry is updated in place. Otherwise a new entry keyed by property is
            // added before its value is set, and Save persists the change immediately.
            if (ContextSetting.ContainsKey(property))
            {
                loadedSetting = ContextSetting.FindByKey(property);
            }
            else
            {
                SettingEntry newEntity = new SettingEntry();
                newEntity.propertyName = property;
                loadedSetting = newEntity;
                ContextSetting.Add(loadedSetting);
            }

            loadedSetting.value = value;
            ContextSetting.Save();
        }

        public void SetFlag(string property, bool value, bool defaultValue)
        {
            // For example, SetFlag(p, false, false) deletes p, and GetFlag then returns the
            // caller's default again.
            if (value == defaultValue)
            {
                Remove(property);
                return;
            }

            SetValue(property, value ?
                StringTable.BR() :
                StringTable.BX());
        }

        public void SetOptionalInt(string property, int? value, int? defaultValue)
        {
            // Nullable comparison treats two nulls as equal. For example, value 5 with default 5
            // removes the key, while value null with default 3 stores a null value, which
            // GetOptionalInt reads back as null rather than 3.
            if (value == defaultValue)
            {
                Remove(property);
                return;
            }

            if (value == null)
            {
                SetValue(property, null);
                return;
            }

            // Convert.ToString and Convert.ToInt32 both use the current culture, so the stored
            // text round-trips between them.
            SetValue(property, Convert.ToString(value));
        }

        public string GetValue(string property, string defaultValue)
        {
            if (!ContextSetting.ContainsKey(property))
            {
                return defaultValue;
            }

            return ContextSetting.FindByKey(property).value;
        }

        public bool GetFlag(string property, bool defaultValue)
        {
            if (!ContextSetting.ContainsKey(property))
            {
                return defaultValue;
            }

            // The stored text must be one that Convert.ToBoolean accepts, or a FormatException is
            // thrown. A null value converts to false.
            return Convert.ToBoolean(GetValue(property, null));
        }

        public int? GetOptionalInt(string property, int? defaultValue)
        {
            if (!ContextSetting.ContainsKey(property))
            {
                return defaultValue;
            }

            string strNonInt = GetValue(property, null);
            // A key that is present with a null or empty value means an explicit null, which
            // differs from an absent key, and an absent key yields the default.
            if (string.IsNullOrEmpty(strNonInt))
            {
                return null;
            }
            return Convert.ToInt32(strNonInt);
        }

        /// <summary>
        /// Retira a configuração.
        /// </summary>
        /// <param name="property">Propriedade.</param>
        public void Remove(string property)
        {
            if (ContextSetting.ContainsKey(property))
            {
                ContextSetting.Remove(ContextSetting.FindByKey(property));
            }

            // Save runs even when the key was absent.
            ContextSetting.Save();
        }

        /// <summary>
        /// Entidade.
        /// </summary>
        private class SettingTable :
            DataViewCollection<string, SettingEntry>
        {
            public SettingTable(DataView view)
                : base(view)
            {
            }
        }

        /// <summary>
        /// Entidade.
        /// </summary>
        private class SettingEntry
        {
            /// <summary>
            /// Propriedade.
            /// </summary>
            [ColumnMap("PROPERTY", true)]
            public string propertyName;

            /// <summary>
            /// Valor.
            /// </summary>
            [ColumnMap("VALUE")]
            public string value;
        }
    }
}
