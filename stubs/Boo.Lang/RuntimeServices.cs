// Stand-in for Boo's RuntimeServices (Boo.Lang.Runtime): the equality, coercion and unboxing helpers compiled UnityScript calls.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // Boo's rules: same reference; null against an object asks that object (a destroyed UnityEngine.Object equals null);
        // numbers of any primitive types by value; arrays element by element; else Equals either way.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            TypeCode lc = Type.GetTypeCode(lhs.GetType()), rc = Type.GetTypeCode(rhs.GetType());
            if (IsNumeric(lc) && IsNumeric(rc))
            {
                if (lc == TypeCode.Single || lc == TypeCode.Double || rc == TypeCode.Single || rc == TypeCode.Double)
                    return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
                return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
            }
            Array la = lhs as Array, ra = rhs as Array;
            if (la != null && ra != null)
            {
                if (la.Length != ra.Length) return false;
                for (int i = 0; i < la.Length; i++) if (!EqualityOperator(la.GetValue(i), ra.GetValue(i))) return false;
                return true;
            }
            return lhs.Equals(rhs) || rhs.Equals(lhs);
        }

        // Null stays null; an instance of the type as is; numbers converted; else an implicit conversion operator; else unchanged.
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            Type from = value.GetType();
            if (!from.IsEnum && !toType.IsEnum && IsNumeric(Type.GetTypeCode(from)) && IsNumeric(Type.GetTypeCode(toType)))
                return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            foreach (Type t in new[] { from, toType })
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if (m.Name == "op_Implicit" && m.ReturnType == toType && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                        return m.Invoke(null, new[] { value });
            return value;
        }

        public static int UnboxInt32(object value) { return value is int ? (int)value : ((IConvertible)value).ToInt32(CultureInfo.InvariantCulture); }
        public static float UnboxSingle(object value) { return value is float ? (float)value : ((IConvertible)value).ToSingle(CultureInfo.InvariantCulture); }

        static bool IsNumeric(TypeCode c) { return c >= TypeCode.SByte && c <= TypeCode.Decimal; }
    }
}
