/*
 * Serializes object graphs to indented UTF-8 XML. WriteElement and WriteElements open a named
 * element and pass each value to WriteValue. A value whose exact type has a registered formatter
 * becomes text; any other value is offered to the handlers, which describe it by calling
 * SetRootName, AddAttribute, AddElement, AddElements and AddContent on this writer. WriteValue
 * then writes the root element with the queued attributes and elements, recursing into element
 * values while currentPath tracks the position for Filter. The Add methods only work from inside a
 * handler call, because the queues are created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Reporting
{
    public class XmlObjectWriter : IDisposable, IRowFilter
    {
        private XmlWriter writer;
        /// <summary>
        /// Path passed to Filter; it is extended for each nested element and restored afterwards.
        /// </summary>
        private string currentPath;
        /// <summary>
        /// Not cleared between objects, so a handler that never calls SetRootName reuses the
        /// previous object's root name.
        /// </summary>
        private string rootName;
        /// <summary>
        /// Queues for the object currently being written; WriteValue replaces both lists before it
        /// asks the handlers.
        /// </summary>
        private List<KeyValuePair<string, string>> attributes;
        private List<XmlObjectWriter.PendingElement> elements;

        /// <summary>
        /// Keyed by exact runtime type, so an int is formatted but a long or an enum value has no
        /// entry and is treated as an object.
        /// </summary>
        Dictionary<Type, App.Storage.Xml.Converter<object, string>> formatters = new Dictionary<Type, App.Storage.Xml.Converter<object, string>>();
        List<IRowFilter> handlers = new List<IRowFilter>();

        public XmlObjectWriter(Stream stream)
        {
            // CloseOutput false leaves the caller's stream open when this writer is disposed.
            writer = XmlWriter.Create(stream, new XmlWriterSettings()
            {
                Indent = true,
                Encoding = System.Text.Encoding.UTF8,
                CloseOutput = false
            });

            RegisterFormatter(typeof(string), FormatString);
            RegisterFormatter(typeof(bool), FormatBoolean);
            RegisterFormatter(typeof(int), FormatConvertible);
            RegisterFormatter(typeof(DateTime), FormatDateTime);
            RegisterFormatter(typeof(Guid), FormatGuid);
            RegisterFormatter(typeof(double), FormatDouble);
        }

        public IRowFilter AsHandler
        {
            get { return this; }
        }

        /// <summary>
        /// Receives the current path and whether the value is an object (true) or formatted text
        /// (false). Returning false drops that value and everything under it. A null Filter writes
        /// everything.
        /// </summary>
        public Mapper<string, bool, bool> Filter { get; set; }

        public void RegisterFormatter(Type type, App.Storage.Xml.Converter<object, string> formatter)
        {
            // Dictionary.Add throws on a second formatter for the same type, including the six
            // types the constructor registers.
            formatters.Add(type, formatter);
        }
        public void AddHandler(IRowFilter handler)
        {
            // Once any handler has been added, the built-in IVisitor handler is no longer
            // consulted.
            handlers.Add(handler);
        }
        public void SetRootName(string name)
        {
            rootName = name;
        }
        public void AddAttribute(string name, object value)
        {
            // A null value is ignored. A formatter that returns null (for false, or a double of 0)
            // queues an attribute that is later skipped, so such attributes never appear. A type
            // with no formatter throws.
            if (value != null)
            {
                App.Storage.Xml.Converter<object, string> formatter;
                if (!formatters.TryGetValue(value.GetType(), out formatter))
                    throw new Exception(string.Format(StringTable.GetText478(), value.GetType().ToString()));
                string text = formatter(value);
                attributes.Add(new KeyValuePair<string, string>(name, text));
            }
        }
        public void AddElement(string name, object value)
        {
            AddPending(name, value, false);
        }
        public void AddElements(string name, IEnumerable values)
        {
            AddPending(name, values, true);
        }
        public void AddContent(string text)
        {
            // All content shares one fixed name in the queue, so a second AddContent replaces the
            // first.
            AddPending(StringTable.GetText479(), text, false);
        }

        private void AddPending(string name, object value, bool isEnumerable)
        {
            // A name already in the queue is removed and added again at the end, so the last value
            // wins and its position follows the latest call.
            name = name ?? StringTable.GetText7();

            for (int index = 0; index < elements.Count; index++)
            {
                if (elements[index].Name == name)
                {
                    elements.RemoveAt(index);
                    break;
                }
            }
            elements.Add(new XmlObjectWriter.PendingElement()
            {
                Name = name,
                Value = value,
                IsEnumerable = isEnumerable
            });
        }
        public void WriteElement(string name, object value)
        {
            writer.WriteStartElement(name);
            currentPath = name;
            WriteValue(value, false);
            writer.WriteEndElement();
            // Flushed so the stream holds everything written so far.
            writer.Flush();
        }
        public void WriteElements(string name, IEnumerable values)
        {
            writer.WriteStartElement(name);
            foreach (object item in values)
            {
                // Every item sees the same path: the collection name plus the item suffix.
                currentPath = name + StringTable.GetText480();
                WriteValue(item, false);
            }
            writer.WriteEndElement();
            writer.Flush();
        }
        private void WriteValue(object value, bool inline = false)
        {
            if (value != null)
            {
                App.Storage.Xml.Converter<object, string> formatter;
                if (formatters.TryGetValue(value.GetType(), out formatter))
                {
                    if (Filter == null || Filter(currentPath, false))
                    {
                        string text = formatter(value);
                        // Inline text goes straight into the enclosing element; otherwise it is
                        // wrapped in its own element.
                        if (inline)
                        {
                            writer.WriteString(SanitizeText(text));
                        }
                        else
                        {
                            writer.WriteStartElement(StringTable.GetText3());
                            writer.WriteString(SanitizeText(text));
                            writer.WriteEndElement();
                        }
                    }
                }
                else if (Filter == null || Filter(currentPath, true))
                {
                    // Fresh queues for this object. A caller already looping over the previous
                    // list keeps its own enumerator, so replacing these fields during a nested
                    // call does not disturb that loop.
                    elements = new List<XmlObjectWriter.PendingElement>();
                    attributes = new List<KeyValuePair<string, string>>();
                    bool handled = false;
                    IEnumerable<IRowFilter> activeHandlers
                        = (handlers.Count > 0) ? handlers : new IRowFilter[] { AsHandler };
                    foreach (IRowFilter handler in activeHandlers)
                        if (handler.Accept(this, value))
                            handled = true;
                    // It is an error if no handler accepts, or if there is still no root name
                    // after the handlers ran.
                    if (!handled)
                        throw new Exception(string.Format(StringTable.GetText481(), value.GetType().ToString()));
                    if (System.String.IsNullOrEmpty(rootName))
                        throw new Exception(StringTable.GetText482());
                    writer.WriteStartElement(rootName);
                    foreach (KeyValuePair<string, string> attribute in attributes)
                        if (attribute.Value != null)
                            writer.WriteAttributeString(attribute.Key, attribute.Value);
                    foreach (XmlObjectWriter.PendingElement element in elements)
                        if (element.Value != null)
                        {
                            if (element.Name != StringTable.GetText479())
                            {
                                // An empty name writes the value without a wrapping element.
                                if (!System.String.IsNullOrEmpty(element.Name))
                                    writer.WriteStartElement(element.Name);
                                string path = currentPath;
                                if (element.IsEnumerable)
                                {
                                    // Each item of a collection is written non-inline, so a
                                    // formatted item gets its own element; a single value is
                                    // written inline as the element's text.
                                    currentPath = path + StringTable.GetText43() + element.Name + StringTable.GetText480();
                                    foreach (object item in (IEnumerable)element.Value)
                                    {
                                        WriteValue(item, false);
                                    }
                                }
                                else
                                {
                                    currentPath = currentPath + StringTable.GetText43() + element.Name;
                                    WriteValue(element.Value, true);
                                }
                                currentPath = path;
                                if (!System.String.IsNullOrEmpty(element.Name))
                                    writer.WriteEndElement();
                            }
                            else
                            {
                                // Queued content is written as text directly inside the root
                                // element, at its place among the elements.
                                writer.WriteString(SanitizeText((string)element.Value));
                            }
                        }
                    writer.WriteEndElement();
                }
            }
        }
        protected virtual void Dispose5(bool disposing)
        {
            if (disposing)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }
        public void Dispose()
        {
            Dispose5(true);
            GC.SuppressFinalize(this);
        }
        bool IRowFilter.Accept(XmlObjectWriter target, object value)
        {
            // Only IVisitor values are accepted; they queue their own content through target.
            IVisitor visitor = value as IVisitor;
            if (visitor != null)
            {
                visitor.Serialize(target);
                return true;
            }
            return false;
        }
        bool IRowFilter.Accept(ObjectReader source, object value)
        {
            // The writer only writes.
            return false;
        }

        /// <summary>
        /// Replaces characters XML 1.0 cannot hold with '?': control characters except tab, newline
        /// and carriage return, lone surrogate code units, and U+FFFE/U+FFFF. Valid surrogate
        /// pairs are kept.
        /// </summary>
        private static string SanitizeText(string text)
        {
            if (System.String.IsNullOrEmpty(text))
                return text;
            // Replacements keep the length, so indexes in the copy match the input. The copy is
            // made only on the first replacement, and unchanged text is returned as the same
            // instance. For example, "a", U+0001, "b" becomes "a?b".
            System.Text.StringBuilder builder = null;
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                // Both code units of a valid pair are skipped together.
                if (char.IsSurrogatePair(text, index))
                {
                    index++;
                    continue;
                }
                if ((ch >= '\x0000' && ch <= '\x001f') &&
                    (ch != '\t' && ch != '\n' && ch != '\r'))
                {
                    if (builder == null)
                        builder = new System.Text.StringBuilder(text);
                    builder[index] = '?';
                }
                else if (ch > '\xd7ff' && ch < '\xe000')
                {
                    if (builder == null)
                        builder = new System.Text.StringBuilder(text);
                    builder[index] = '?';
                }
                else if (ch > '\xfffd')
                {
                    if (builder == null)
                        builder = new System.Text.StringBuilder(text);
                    builder[index] = '?';
                }
            }
            if (builder != null)
                return builder.ToString();
            return text;
        }
        private static string FormatString(object value)
        {
            return (string)value;
        }
        private static string FormatBoolean(object value)
        {
            // False becomes null, so false attributes are omitted and only true is written.
            if (!(bool)value)
                return null;
            return StringTable.GetText157();
        }
        private static string FormatConvertible(object value)
        {
            return ((IConvertible)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        private static string FormatDateTime(object value)
        {
            return ((DateTime)value).ToString(StringTable.GetText383(),
                System.Globalization.CultureInfo.InvariantCulture);
        }
        private static string FormatGuid(object value)
        {
            return ((Guid)value).ToString(StringTable.GetText199(),
                System.Globalization.CultureInfo.InvariantCulture);
        }
        private static string FormatDouble(object value)
        {
            double number = (double)value;
            // Zero becomes null, so zero-valued attributes are omitted.
            if (number == 0)
                return null;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                StringTable.GetText483(), number);
        }

        private class PendingElement
        {
            public string Name { get; set; }

            public object Value { get; set; }

            public bool IsEnumerable { get; set; }
        }
    }
}
