/*
 * Reflection helpers for enums: they list every declared member value, either typed or as boxed
 * objects, and read a member's Description attribute, falling back to its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Platformer
{
    public class EnumHelper
    {
        public static T[] GetValues<T>()
        {
            Type enumType = typeof(T);

            // T has no enum constraint, so a non-enum type is rejected here at run time with
            // ArgumentException.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Type '" + enumType.Name + "' is not an enum");
            }

            var list = new List<T>();
            // Enum members are public static literal fields; filtering on IsLiteral drops the
            // instance value__ field that every enum also has.
            var values =
               from field in enumType.GetFields()
               where field.IsLiteral
               select field;

            foreach (FieldInfo field in values)
            {
                // GetValue on a static field ignores its argument, so passing the type works; the
                // value comes back boxed as the enum type and unboxes to T.
                object value = field.GetValue(enumType);
                list.Add((T)value);
            }

            return list.ToArray();
        }

        public static object[] GetValues(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Type '" + enumType.Name + "' is not an enum");
            }

            var list = new List<object>();
            var values =
               from field in enumType.GetFields()
               where field.IsLiteral
               select field;

            foreach (FieldInfo field in values)
            {
                object value = field.GetValue(enumType);
                list.Add(value);
            }

            return list.ToArray();
        }

        public static string GetDescription(Enum value)
        {
            // A value with no named member, such as a combination of flags or an undeclared
            // number, gives ToString text that is no field name, so GetField returns null and the
            // next call throws.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            var attribute = Attribute.GetCustomAttribute(fi, typeof(System.ComponentModel.DescriptionAttribute));
            System.ComponentModel.DescriptionAttribute attr = attribute as System.ComponentModel.DescriptionAttribute;

            return attr == null ? value.ToString() : attr.Description;
        }
    }
}
