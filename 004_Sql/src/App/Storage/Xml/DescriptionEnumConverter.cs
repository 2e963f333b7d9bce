/*
 * Converts enum values to and from localized display text, using each member's Description
 * attribute when present and otherwise its name. Converting to text looks up the member by numeric
 * value and translates its description, or lowercases its name. Converting from text compares the
 * input with each member's translated text. A comma-separated string is read as a combination of
 * members whose values are ORed together. Combined values of a Flags enum are written by splitting
 * them into their members.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using DataAccess;
using Expressions;
using Sql;

namespace App.Storage.Xml
{
    public class DescriptionEnumConverter : EnumConverter
    {
        /// <summary>
        /// The enum type that every reflection lookup in this converter runs against.
        /// </summary>
        private Type m_value;

        public DescriptionEnumConverter(Type Value) : base(Value)
        {
            this.m_value = Value;
        }

        /// <summary>
        /// Compares the input with each member's translated description or name, and returns the
        /// first member that matches; throws ArgumentException when none does.
        /// </summary>
        private object FromString(string Value)
        {
            foreach (FieldInfo item in this.m_value.GetFields())
            {
                if (!item.IsSpecialName)
                {
                    string itemName = item.Name;
                    object[] customAttributes = item.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (customAttributes.Length > 0)
                    {
                        itemName = ((DescriptionAttribute)customAttributes[0]).Description;
                    }
                    if (NameComparer.AreEqual(Singleton<StringLocalizer>.GetInstance().Translate(itemName, new object[0]), Value))
                    {
                        return item.GetValue(null);
                    }
                }
            }
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.GetText37(), Value, this.m_value.ToString()));
        }

        /// <summary>
        /// Finds the member by comparing values as Int64, so the first field returned with an equal
        /// value wins; throws EnumValueException when no field has that value.
        /// </summary>
        private string ToString(object Value)
        {
            FieldInfo field = null;
            FieldInfo[] fields = this.m_value.GetFields();
            foreach (FieldInfo item in fields)
            {
                if (!item.IsSpecialName && Convert.ToInt64(item.GetValue(null)) == Convert.ToInt64(Value))
                {
                    field = item;
                    break;
                }
            }
            if (field == null)
            {
                throw new EnumValueException(StringTable.GetText38(), new object[] { Convert.ToInt64(Value), this.m_value.ToString() });
            }
            object[] customAttributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (customAttributes.Length > 0)
            {
                return Singleton<StringLocalizer>.GetInstance().Translate(((DescriptionAttribute)customAttributes[0]).Description, new object[0]);
            }
            // A member without a description is written as its invariant lowercased name and is
            // not translated.
            return field.Name.ToLower(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a combined flags value as the comma-separated texts of its members, in
        /// declaration order. Bits that no member covers are reported as by ToString.
        /// </summary>
        private string FlagsToString(long Value)
        {
            long remaining = Value;
            string text = null;
            foreach (FieldInfo item in this.m_value.GetFields())
            {
                if (!item.IsSpecialName)
                {
                    long itemValue = Convert.ToInt64(item.GetValue(null));
                    // Zero-valued members are skipped, and matched bits are cleared. With A=1 and
                    // B=2, the value 3 gives the texts of A and B joined by a comma.
                    if (itemValue != 0 && (remaining & itemValue) == itemValue)
                    {
                        string part = this.ToString(item.GetValue(null));
                        text = (text == null) ? part : text + "," + part;
                        remaining &= ~itemValue;
                    }
                }
            }
            // Leftover bits, or a value that no nonzero member matched, send the whole value to
            // ToString. That call throws unless some member equals the value, as a member equal to
            // 0 does for 0.
            if (remaining != 0 || text == null)
            {
                return this.ToString(Value);
            }
            return text;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Integers are mapped with Enum.ToObject without checking that the enum defines them.
            if (value != null && (value is int || value is long))
            {
                return Enum.ToObject(this.m_value, Convert.ToInt64(value));
            }
            if (this.m_value.IsAssignableFrom(value.GetType()))
            {
                return value;
            }
            if (value is string)
            {
                try
                {
                    string text = (string)value;
                    // Each comma-separated part goes to FromString exactly as split, with no
                    // trimming, and the parts' values are ORed together.
                    if (text.IndexOf(',') != -1)
                    {
                        long num = 0L;
                        string[] array = text.Split(',');
                        foreach (string value2 in array)
                        {
                            num |= Convert.ToInt64(this.FromString(value2));
                        }
                        return Enum.ToObject(this.m_value, num);
                    }
                    return this.FromString(text);
                }
                catch (Exception e)
                {
                    throw new FormatException(string.Format(StringTable.GetText39(), (string)value, this.m_value.Name), e);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException(StringTable.GetText40());
            }
            if (value != null && destinationType.IsAssignableFrom(value.GetType()))
            {
                return value;
            }
            if (destinationType == typeof(string) && value != null)
            {
                // Enum.IsDefined only accepts values of the enum type or its underlying type. For
                // example, an int 5 is first converted to byte when the enum's underlying type is
                // byte.
                Type underlyingType = Enum.GetUnderlyingType(this.m_value);
                if (value is IConvertible && value.GetType() != underlyingType)
                {
                    value = ((IConvertible)value).ToType(underlyingType, culture);
                }
                // An undefined value of a non-Flags enum throws, except in the integer-fallback
                // subclass, which writes it as an invariant decimal string.
                if (!this.m_value.IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(this.m_value, value))
                {
                    if (!typeof(Renlaza.FX.XmlEnumConverterWithIntegerFallback).IsAssignableFrom(this.GetType()))
                    {
                        throw new ArgumentException(string.Format(StringTable.GetText41(), value.ToString(), this.m_value.Name));
                    }
                    return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
                }
                // A Flags value that no single member equals is written through FlagsToString as a
                // list of its members.
                if (this.m_value.IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(this.m_value, value))
                {
                    return this.FlagsToString(Convert.ToInt64(value));
                }
                return this.ToString(value);
            }
            if (destinationType == typeof(int))
            {
                return (int)value;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
