/*
 * Adds an extension that treats null, empty and whitespace-only strings as blank, returning false
 * at the first non-whitespace character.
 */
using System;

public static class StringExtensions
{
    public static bool IsNullOrWhiteSpace(this string value)
    {
        if (value != null)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsWhiteSpace(value[i]))
                {
                    return false;
                }
            }
        }
        return true;
    }
}
