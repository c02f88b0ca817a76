// Stand-in for UnityScript's UnityBuiltins (UnityScript.Lang): the parseInt/parseFloat overloads the game calls.
using System.Globalization;

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
        public static float parseFloat(int value) { return value; }
    }
}
