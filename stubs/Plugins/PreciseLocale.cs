// Stand-in for the PreciseLocale plug-in (the device's language and region): read from the LANG
// environment variable, e.g. "tr_TR.UTF-8" gives "tr" and "TR"; without one, "en" and "US".
using System;

public static class PreciseLocale
{
    /// <summary>LANG split into language and region, ignoring ".codeset" and "@modifier".</summary>
    static string[] Parts()
    {
        string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
        lang = lang.Split('.', '@')[0];
        string[] parts = lang.Split('_', '-');
        if (parts[0].Length < 2 || parts[0].Length > 3)
        {
            return new[] { "en", "US" };
        }
        return new[] { parts[0].ToLowerInvariant(), parts.Length > 1 ? parts[1].ToUpperInvariant() : "US" };
    }

    public static string GetLanguage()
    {
        return Parts()[0];
    }

    public static string GetRegion()
    {
        return Parts()[1];
    }
}
