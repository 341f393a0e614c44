namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Get a Short Subscriber Identify from a string value.
    /// 
    /// If the string value is shorter then 8 characters, it will be left padded with zeroes. If the
    /// string value is longer then 8 characters, only the last 8 characters are returned.
    /// </summary>
    /// <param name="str">Value to parse.</param>
    /// <returns>Short Subscriber Identity</returns>
    public static string GetSSI(this string str)
    {
        if (str == null)
            return null;

        if (str.Length == 0)
            return string.Empty;

        // For example "42" becomes "00000042" and "123456789" becomes "23456789".
        if (str.Length < 8)
            return str.PadLeft(8, '0');

        if (str.Length > 8)
            return str.Substring(str.Length - 8);

        return str;
    }

    /// <summary>
    /// Get the Tetra Subscriber Identity from a string value.
    /// 
    /// If the vale is shorter then 15 characters, it will be completed by the MCC and the MNC. If the
    /// string value is longer then 15 characters, only the last 15 characters are returned.
    /// </summary>
    /// <param name="str">Value to parse.</param>
    /// <param name="mcc">Mobile Country Code</param>
    /// <param name="mnc">Mobile Network Code</param>
    /// <returns>Tetra Subscriber Identity</returns>
    public static string GetTSI(this string str, string mcc = "262", string mnc = "1001")
    {
        if (str == null)
            return null;

        if (str.Length == 0)
            return string.Empty;

        if (str.Length == 15)
            return str;

        var result = str;

        if (result.Length < 8)
            result = result.PadLeft(8, '0');

        // With the defaults, "12345" becomes "00012345", then "100100012345", then
        // "262100100012345". Prefixes are added only at exact lengths 8 and 12, so inputs of 9 to
        // 11, 13 or 14 characters, or an mnc not four characters long, leave the result short.
        if (result.Length == 8)
            result = mnc + result;

        if (result.Length == 12)
            result = mcc + result;

        if (result.Length > 15)
            result = result.Substring(result.Length - 15);

        return result;
    }
}
