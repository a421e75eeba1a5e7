using System;
using System.Collections.Generic;

/// <summary>
/// Random picks and shuffles that draw from a given random source.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// A random element of the list, or the default value when the list is empty.
    /// </summary>
    public static T RandomFromList<T>(this Random random, IList<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[random.Next(list.Count)];
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, Random random)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }
}
