namespace VelraNo.Application.Helpers;

/// <summary>
/// Re-reads a search term typed with the wrong keyboard layout: each key of the Persian standard
/// layout stands for the key of the English (QWERTY) layout in the same place, e.g. "ضصث" typed
/// for "qwe", and the other way round. Characters on no mapped key are kept.
/// </summary>
public static class LanguageHelper
{
    private const string EnglishKeys = "qwertyuiop[]asdfghjkl;'zxcvbnm,";
    private const string PersianKeys = "ضصثقفغعهخحجچشسیبلاتنمکگظطزرذدپو";

    /// <summary>
    /// The English keys under the Persian letters, e.g. "سشمشپ" gives "salam".
    /// </summary>
    public static string GetEnglishWord(string word)
    {
        return Translate(word, PersianKeys, EnglishKeys);
    }

    /// <summary>
    /// The Persian letters under the English keys, case-insensitive, e.g. "Salam" gives "سشمشپ".
    /// </summary>
    public static string GetPersianWord(string word)
    {
        return Translate(word?.ToLowerInvariant(), EnglishKeys, PersianKeys);
    }

    private static string Translate(string word, string from, string to)
    {
        if (string.IsNullOrEmpty(word))
            return word;

        return string.Concat(word.Select(c => from.IndexOf(c) is var i and >= 0 ? to[i] : c));
    }
}
