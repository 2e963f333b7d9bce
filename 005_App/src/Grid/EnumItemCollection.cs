/*
 * Builds a lookup from each value of an enum type to its caption and text colour, keyed by the
 * enum value. Captions come from ColorAttribute's name or the field name, translated when the
 * StringLocalizer singleton exists. The colour is WindowText unless the attribute names another.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Grid
{
    internal class EnumItemCollection : System.Collections.ObjectModel.KeyedCollection<Enum, EnumHighlight>
    {
        #region Constructor

        public EnumItemCollection() : base()
        {
        }

        #endregion
        #region Static methods

        public static EnumItemCollection CreateFromType(Type type)
        {
            EnumItemCollection em = new EnumItemCollection();

            foreach (System.Reflection.FieldInfo field in type.GetFields())
            {
                // GetFields on an enum also returns the instance field holding the underlying
                // value; it is marked special and skipped here.
                if (!field.IsSpecialName)
                {
                    App.Storage.Xml.ColorAttribute el = (App.Storage.Xml.ColorAttribute)Attribute.GetCustomAttribute(field, typeof(App.Storage.Xml.ColorAttribute));
                    string name;
                    if (el != null)
                    {
                        name = el.GetName();
                    }
                    else
                    {
                        name = field.Name;
                    }
                    if (Sql.Singleton<Expressions.StringLocalizer>.IsCreated)
                    {
                        name = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate(name);
                    }
                    Color color = Color.FromKnownColor(KnownColor.WindowText);
                    object o = field.GetValue(null);
                    Enum enumVar = (Enum)o;
                    // An unrecognised colour name gives a Color whose components are all zero.
                    if (el != null && el.ForeColorName != null)
                    {
                        //Use only color names - not color codes
                        color = Color.FromName(el.ForeColorName);
                    }

                    // Two names for the same value produce a duplicate key, and Add then throws
                    // ArgumentException.
                    em.Add(new EnumHighlight { EnumValue = enumVar, Caption = name, Highlight = color });
                }
            }

            return em;
        }

        protected override Enum GetKeyForItem(EnumHighlight item)
        {
            return item.EnumValue;
        }

        #endregion
    }

}
