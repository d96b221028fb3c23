/*
 * A serializable version number shown as "Major.Minor", with ".Build" added only when Build is
 * positive, and " Beta" added when Major is zero or less.
 */
using System;
[Serializable]
public class GameVersion
{
    public string GameVersionAsText
    {
        get
        {
            // For example, 1, 2, 0 gives "1.2" and 1, 2, 3 gives "1.2.3"; with the defaults, 0, 1,
            // 0, the beta label gives "0.1 Beta".
            return (Build <= 0)
                ? Major + "." + Minor
                : Major + "." + Minor + "." + Build;
        }
    }

    public string GameVersionAsTextWithBetaLabel
    {
        get
        {
            return (Major <= 0) ? GameVersionAsText + " Beta" : GameVersionAsText;
        }
    }
    public int Major;
    public int Minor = 1;
    public int Build;
}
