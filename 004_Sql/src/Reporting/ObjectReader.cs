using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Reporting
{
    /// <summary>
    /// Reads back what XmlObjectWriter writes: an element whose name is registered with RegisterType
    /// becomes a new object that reads itself through IVisitor, and attribute texts go through the
    /// parser registered for the requested type.
    /// </summary>
    public class ObjectReader : IDisposable
    {
        private XmlDocument document = new XmlDocument();
        private XmlNode current;

        Dictionary<string, Type> types = new Dictionary<string, Type>();
        Dictionary<Type, App.Storage.Xml.Converter<string, object>> parsers = new Dictionary<Type, App.Storage.Xml.Converter<string, object>>();

        public ObjectReader(Stream stream)
        {
            // The whole document is read here; the caller's stream stays open.
            using (XmlReader reader = XmlReader.Create(stream))
                document.Load(reader);
            current = document;

            RegisterParser(typeof(string), ParseString);
            RegisterParser(typeof(bool), ParseBoolean);
            RegisterParser(typeof(double), ParseDouble);
        }

        public string Text
        {
            get { return GetContent(); }
        }

        public void RegisterType(string name, Type type)
        {
            types.Add(name, type);
        }
        public void RegisterParser(Type type, App.Storage.Xml.Converter<string, object> parser)
        {
            parsers.Add(type, parser);
        }

        /// <summary>
        /// A missing attribute gives the default value, or the type's default when that is null,
        /// as the writer leaves out null, false and zero.
        /// </summary>
        public T GetAttribute<T>(string name, object defaultValue)
        {
            XmlAttribute attribute = current.Attributes[name];
            if (attribute == null)
                return (defaultValue == null) ? default(T) : (T)defaultValue;
            return (T)parsers[typeof(T)](attribute.Value);
        }
        public T Attribut<T>(string name, object defaultValue)
        {
            return GetAttribute<T>(name, defaultValue);
        }
        public T ReadAttribute<T>(string name, object defaultValue)
        {
            return GetAttribute<T>(name, defaultValue);
        }
        public T A<T>(string name, object defaultValue)
        {
            return GetAttribute<T>(name, defaultValue);
        }

        /// <summary>
        /// Returns the text written with AddContent, or null when there is none.
        /// </summary>
        public string GetContent()
        {
            string text = null;
            foreach (XmlNode node in current.ChildNodes)
                if (node is XmlText)
                    text += node.Value;
            return text;
        }
        public string B()
        {
            return GetContent();
        }

        /// <summary>
        /// Returns the object written with AddElement or WriteElement, or null when it is missing.
        /// </summary>
        public object ReadElement(string name)
        {
            XmlNode holder = current[name];
            if (holder != null)
                foreach (XmlNode node in holder.ChildNodes)
                    if (node is XmlElement)
                        return ReadValue((XmlElement)node, typeof(object));
            return null;
        }
        public object ReadObject(string name)
        {
            return ReadElement(name);
        }

        /// <summary>
        /// Adds the items written with AddElements to the list. As with the writer, a null or empty
        /// name means the items stand directly in the current element, beside any other elements.
        /// </summary>
        public void ReadElements<T>(string name, ICollection<T> list)
        {
            name = name ?? StringTable.GetText7();
            XmlNode holder = System.String.IsNullOrEmpty(name) ? current : current[name];
            if (holder != null)
                foreach (XmlNode node in holder.ChildNodes)
                    if (node is XmlElement && (types.ContainsKey(node.Name) || node.Name == StringTable.GetText3()))
                        list.Add((T)ReadValue((XmlElement)node, typeof(T)));
        }
        public void A<T>(string name, ICollection<T> list)
        {
            ReadElements<T>(name, list);
        }
        public void Knoten<T>(string name, ICollection<T> list)
        {
            ReadElements<T>(name, list);
        }

        private object ReadValue(XmlElement element, Type type)
        {
            // Scalars are wrapped in the value element; their type is only known from the caller.
            if (element.Name == StringTable.GetText3())
                return (type == typeof(object)) ? element.InnerText : parsers[type](element.InnerText);
            object value = Activator.CreateInstance(types[element.Name]);
            XmlNode parent = current;
            current = element;
            ((IVisitor)value).Deserialize(this);
            current = parent;
            return value;
        }

        public void Dispose()
        {
            document = null;
            current = null;
        }

        private static object ParseString(string text)
        {
            return text;
        }
        private static object ParseBoolean(string text)
        {
            return text == StringTable.GetText157();
        }
        private static object ParseDouble(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
