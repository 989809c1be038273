/*
 * Returns an enum value's Description attribute text, or the value's name from ToString when it
 * has no such attribute.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Citable.Core.Extensions
{
public static class EnumDescriptionExtension
{
    public static string GetDescription(this Enum GenericEnum)
    {
        Type genericEnumType = GenericEnum.GetType();
        // A value with no single named member, such as an undefined number, finds no member and
        // falls back to ToString.
        System.Reflection.MemberInfo[] memberInfo = genericEnumType.GetMember(GenericEnum.ToString());
        if ((memberInfo != null && memberInfo.Length > 0))
        {
            var _Attribs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            if ((_Attribs != null && _Attribs.Count() > 0))
            {
                return ((DescriptionAttribute)_Attribs.ElementAt(0)).Description;
            }
        }
        return GenericEnum.ToString();
    }
}
}
