/*
 * Represents a key of the form base|sub. One constructor splits an existing string at its first
 * '|'. The other joins the two parts and also resolves a table definition from the metadata schema
 * singleton and a relation row from the given object type, both looked up by the base part.
 * Hashing and equality use only the full key.
 */
using System;
using App.Catalog;
using DataAccess;
using Sql;
namespace Reporting {
    public class NodeKey {
        private string baseKey;
        private string subKey;
        private string fullKey;
        private ObjectType settings;
        private TableDefinition provider;
        private RelationRow config;
        /// <summary>
        /// Splits at the first '|': "A|B|C" gives base "A" and sub "B|C". With no '|', or with one
        /// at index 0, the whole string becomes the base and sub is null. Settings, provider and
        /// config stay null on this path.
        /// </summary>
        public NodeKey(string key) {
            int separator = key.IndexOf('|');
            if (separator > 0) {
                SetBaseKey(key.Substring(0, separator));
                SetSubKey(key.Substring(checked(separator + 1)));
            } else {
                SetBaseKey(key);
                SetSubKey(null);
            }
            SetFullKey(key);
        }
        /// <summary>
        /// An empty sub leaves the full key equal to key, so "A" with "" and "A" with null produce
        /// the same key. objectType must not be null, since its relations are read.
        /// </summary>
        public NodeKey(string key, string sub, ObjectType objectType) {
            SetBaseKey(key);
            if (!string.IsNullOrEmpty(sub)) {
                SetFullKey(key + "|" + sub);
                SetSubKey(sub);
            } else {
                SetFullKey(key);
                SetSubKey(null);
            }
            SetSettings(objectType);
            SetProvider(Singleton<MetadataSchema>.GetInstance().GetTables().Find(BaseKey()));
            SetConfig(objectType.GetRelations().Find(BaseKey()));
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string BaseKey() {
            return baseKey;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetBaseKey(string value) {
            baseKey = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string SubKey() {
            return subKey;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetSubKey(string value) {
            subKey = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string FullKey() {
            return fullKey;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetFullKey(string value) {
            fullKey = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ObjectType Settings() {
            return settings;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetSettings(ObjectType value) {
            settings = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public TableDefinition Provider() {
            return provider;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetProvider(TableDefinition value) {
            provider = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public RelationRow Config() {
            return config;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetConfig(RelationRow value) {
            config = value;
        }
        /// <summary>
        /// The hash ignores case under invariant culture, so "a|b" and "A|B" hash alike.
        /// </summary>
        public override int GetHashCode() {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode((FullKey()));
        }
        public override bool Equals(object obj) {
            NodeKey other = (obj as NodeKey);
            // A null argument or one that is not a NodeKey compares unequal; otherwise only the
            // full keys are compared.
            return (other != null) && NameComparer.A(other.FullKey(), FullKey());
        }
    }
}
