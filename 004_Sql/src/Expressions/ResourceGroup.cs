/*
 * ResourceValue holds one translation, made of its culture name, an optional filter and the text;
 * ResourceGroup binds a readonly Key to a list of such values, which its users fill.
 */
using System.Collections.Generic;
using DataAccess;
using System.Web;
using Renlaza.FX;
using System.Xml.Serialization;
using Expressions;

namespace Expressions {
    public struct ResourceValue {
        public string Culture;
        public string Filter;
        public string Text;
    }

    public class ResourceGroup {
        public ResourceGroup(string key) {
            this.Key = key;
            this.Values = new List<ResourceValue>();
        }
        public readonly string Key;
        public readonly List<ResourceValue> Values;

    }
}
