/*
 * Converts enum values to and from the names given by XmlEnum attributes, for enums that name this
 * converter in a TypeConverter attribute. ConvertFrom accepts integers, values of the enum itself
 * and strings, and ORs a comma-separated string together member by member. ConvertTo string yields
 * the XmlEnum name, the lower-cased member name for members without one, or comma-joined names for
 * flag combinations. Undefined values of enums without the Flags attribute throw, except in
 * XmlEnumConverterWithIntegerFallback, which writes them as decimal numbers.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Renlaza.FX
{
    public class XmlEnumConverter : System.ComponentModel.EnumConverter
    {
        /// <summary>
        /// The enum type whose fields every lookup reflects over.
        /// </summary>
        Type _enumType;
        public XmlEnumConverter(Type type) : base( type )
        {
            _enumType=type;
        }

        /// <summary>
        /// Returns the first member whose XmlEnum name, or whose member name when it has none,
        /// equals s by NameComparer.AreEqual; when nothing matches it throws ArgumentException.
        /// </summary>
        private object GetEnumValueByXmlEnumString(string s)
        {
            foreach( System.Reflection.FieldInfo fi in _enumType.GetFields() ) {
                // GetFields also returns the enum's special value__ instance field, which is
                // skipped here and in the other lookups.
                if (!fi.IsSpecialName) {
                    string xmlEnumValue = fi.Name;
                    object[] customAttributes = fi.GetCustomAttributes(typeof(System.Xml.Serialization.XmlEnumAttribute), false);
                    if (customAttributes.Length > 0)
                    {
                        xmlEnumValue = ((System.Xml.Serialization.XmlEnumAttribute)customAttributes[0]).Name;
                    }
                    if (DataAccess.NameComparer.AreEqual(xmlEnumValue, s))
                    {
                        return fi.GetValue(null);
                    }
                }
            }

            throw new ArgumentException(
                string.Format(System.Globalization.CultureInfo.InvariantCulture,StringTable.GetText37(), s, _enumType.ToString()));
        }

        /// <summary>
        /// Finds the first member whose value, compared as Int64, equals ob; among aliases that
        /// share a value, the first field GetFields returns wins. When nothing matches it throws
        /// EnumValueException.
        /// </summary>
        private string GetXmlEnumString(object ob)
        {
            System.Reflection.FieldInfo fi=null;
            foreach(System.Reflection.FieldInfo fi2 in _enumType.GetFields()) {
                if (!fi2.IsSpecialName) {
                    if (System.Convert.ToInt64(fi2.GetValue(null)) == System.Convert.ToInt64(ob)) {
                        fi = fi2;
                        break;
                    }
                }
            }
            if (fi == null)
            {
                throw new DataAccess.EnumValueException(StringTable.GetText38(), new object[] { System.Convert.ToInt64(ob), _enumType.ToString() });
            }

            object[] customAttributes =fi.GetCustomAttributes(typeof(System.Xml.Serialization.XmlEnumAttribute), false);
            if (customAttributes.Length > 0)
            {
                return ((System.Xml.Serialization.XmlEnumAttribute)customAttributes[0]).Name; 
            }
            else 
            {
                // Members without an XmlEnum name are written in lower case, e.g. NullType becomes
                // nulltype.
                return fi.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// For an enum with members 1, 2 and 4, the value 5 gives the names of 1 and 4 joined by a
        /// comma. Each matched member clears its bits, so a later member whose bits are already
        /// taken is not listed.
        /// </summary>
        private string GetXmlFlagsString(object ob)
        {
            // Combined flag values become the names of their set members, separated by commas.
            long remaining = System.Convert.ToInt64(ob);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields()) {
                if (!fi.IsSpecialName) {
                    long fv = System.Convert.ToInt64(fi.GetValue(null));
                    if (fv != 0 && (remaining & fv) == fv) {
                        if (sb.Length > 0) sb.Append(',');
                        sb.Append(GetXmlEnumString(fi.GetValue(null)));
                        remaining &= ~fv;
                    }
                }
            }
            // The value 0 matches nothing, and leftover bits match no member; both cases go to the
            // single-value lookup, which returns the name of a member with that exact value or
            // throws.
            if (remaining != 0 || sb.Length == 0)
            {
                return GetXmlEnumString(ob);
            }
            return sb.ToString();
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Numbers go through Enum.ToObject, which also accepts values that no member defines.
            if (value is int || value is long)
            {
                return Enum.ToObject(_enumType, System.Convert.ToInt64(value));
            }

            if (_enumType.IsAssignableFrom(value.GetType()))
            {
                return value;
            }

            if (value is string)
            {
                try
                {
                    string s = (string)value;
                    // For a,b each part is resolved separately and the values are ORed together.
                    if (s.IndexOf(',') != -1)
                    {
                        long lv = 0;
                        foreach (string v in s.Split(','))
                        {
                            lv = lv | System.Convert.ToInt64(GetEnumValueByXmlEnumString(v));
                        }
                        return Enum.ToObject(_enumType, lv);
                    }
                    else
                    {
                        return GetEnumValueByXmlEnumString(s);
                    }
                }
                catch (Exception ex)
                {
                    // Any lookup failure comes out as FormatException carrying the original
                    // exception.
                    throw new FormatException(
                        string.Format(StringTable.GetText39(), (string)value, _enumType.Name), ex);
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) throw new ArgumentNullException(StringTable.GetText40());
            // abort rule
            if (value != null && destinationType.IsAssignableFrom(value.GetType()))
            {
                // A value already of the destination type, including a string requested as a
                // string, is returned unchanged.
                return value;
            }
            // do conversion
            if (destinationType == typeof(string) && value != null)
            {
                // check for int, or enum with int underlyingtype being passed but a string requested
                Type underlyingType = Enum.GetUnderlyingType(_enumType);
                // Enum values and other convertibles are first turned into the underlying integral
                // type so Enum.IsDefined can test the number.
                if (value is IConvertible && value.GetType() != underlyingType)
                {
                    value = ((IConvertible)value).ToType(underlyingType, culture);
                }
                // flags enum?
                if (!_enumType.IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(_enumType, value))
                {
                    // An undefined value of an enum without the Flags attribute is written as a
                    // decimal number, e.g. 9, by the fallback subclass, while this class throws
                    // ArgumentException.
                    if (typeof(XmlEnumConverterWithIntegerFallback).IsAssignableFrom(GetType()))                     
                    {
                        return System.Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
                    }
                    throw new ArgumentException(string.Format(StringTable.GetText41(), value.ToString(), _enumType.Name));
                }
                else if (_enumType.IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(_enumType, value))
                {
                    // A flags combination such as 5 that no single member equals is written as a
                    // list of member names.
                    return GetXmlFlagsString(value);
                }
                else 
                {
                    return GetXmlEnumString(value);
                }
            }
            if (destinationType == typeof(int))
            {
                // Unboxing works for a boxed int or for an enum value whose underlying type is
                // int; other types throw InvalidCastException.
                return ((int)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Adds no members; ConvertTo checks for this type in order to write undefined values as
    /// numbers instead of throwing.
    /// </summary>
    public class XmlEnumConverterWithIntegerFallback : XmlEnumConverter {
        public XmlEnumConverterWithIntegerFallback(System.Type type) : base(type) {
        }
    }
}
