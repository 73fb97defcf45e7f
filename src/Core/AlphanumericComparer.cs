/*
 * Compares strings by walking both together. Runs of digits are compared as numbers without being
 * parsed, and every other character is compared singly by its code. The first difference decides
 * the result.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Orders strings with their digit runs compared as numbers, so "pack_9" comes before
    /// "pack_10".
    /// </summary>
    public class AlphanumericComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Ordinal comparison puts null before any string and makes two nulls equal.
            if (x == null || y == null)
            {
                return string.CompareOrdinal(x, y);
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    var startX = i;
                    var startY = j;
                    while (i < x.Length && char.IsDigit(x[i]))
                    {
                        i++;
                    }

                    while (j < y.Length && char.IsDigit(y[j]))
                    {
                        j++;
                    }

                    // Leading zeros are trimmed, so "007" equals "7". The longer digit run is then
                    // the bigger number, which avoids overflow: "9" against "10" compares lengths
                    // 1 and 2 and gives -1.
                    var numberX = x.Substring(startX, i - startX).TrimStart('0');
                    var numberY = y.Substring(startY, j - startY).TrimStart('0');
                    var result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    // This comparison is case-sensitive, so "B" sorts before "a".
                    var result = x[i].CompareTo(y[j]);
                    if (result != 0)
                    {
                        return result;
                    }

                    i++;
                    j++;
                }
            }

            // When one string is a prefix of the other, the shorter one comes first. "01" against
            // "1" gives 0.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
