/*
 * Replaces a suffix only when present, e.g. ReplaceEnd("ab.x", ".x", "!") gives "ab!".
 */
using System;

namespace ALVOTO.ZENMERA.TetraConnector.WELVENO;

internal static class StringExtensions
{
    public static string ReplaceEnd(this string str, string search, string replacement)
    {
        return str.EndsWith(search) ? $"{str[..^search.Length]}{replacement}" : str;
    }
}
