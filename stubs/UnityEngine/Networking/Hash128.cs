// Stand-in for UnityEngine.Hash128: a 128-bit hash kept as 32 hex digits (Parse and ToString give the same text back).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly ulong _high;
        private readonly ulong _low;

        private Hash128(ulong high, ulong low)
        {
            _high = high;
            _low = low;
        }

        /// <summary>Reads up to 32 hex digits; missing digits count as zeros at the end, as Unity's Parse does.</summary>
        public static Hash128 Parse(string hashString)
        {
            string hex = (hashString ?? "").Trim();
            if (hex.Length > 32)
            {
                hex = hex.Substring(0, 32);
            }

            hex = hex.PadRight(32, '0');
            ulong high;
            ulong low;
            if (!ulong.TryParse(hex.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out high)
                || !ulong.TryParse(hex.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out low))
            {
                return new Hash128();
            }

            return new Hash128(high, low);
        }

        public override string ToString()
        {
            return _high.ToString("x16") + _low.ToString("x16");
        }

        public bool Equals(Hash128 other)
        {
            return _high == other._high && _low == other._low;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (_high ^ _low).GetHashCode();
        }

        public static bool operator ==(Hash128 a, Hash128 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Hash128 a, Hash128 b)
        {
            return !a.Equals(b);
        }
    }
}
