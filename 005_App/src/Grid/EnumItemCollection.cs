using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Grid
{
    /// <summary>
    /// Enum values mapped to caption and colour, keyed by the value itself.
    /// </summary>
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
                // Skips the compiler-generated value__ field, leaving only the named members.
                if (!field.IsSpecialName)
                {
                    b.ColorLabelAttribute el = (b.ColorLabelAttribute)Attribute.GetCustomAttribute(field, typeof(b.ColorLabelAttribute));
                    string name;
                    if (el != null)
                    {
                        name = el.A();
                    }
                    else
                    {
                        name = field.Name;
                    }
                    // When a string formatter is registered, captions go through it, e.g. for
                    // localisation.
                    if (c.ServiceLocator<D.IStringFormatter>.A())
                    {
                        name = c.ServiceLocator<D.IStringFormatter>.a().A(name);
                    }
                    Color color = Color.FromKnownColor(KnownColor.WindowText);
                    object o = field.GetValue(null);
                    Enum enumVar = (Enum)o;
                    // Colours are looked up by name; an unknown name yields an empty colour
                    // instead of an error.
                    if (el != null && el.a() != null)
                    {
                        //Use only color names - not color codes
                        color = Color.FromName(el.a());
                    }

                    // Two members with the same value make Add throw, because the value is the
                    // key.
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
