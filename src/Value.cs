/*
 * Wraps a serializable double currency amount whose arithmetic, comparisons and equality all act
 * on that raw double, and formats it as a short suffixed string; the implicit conversion lets
 * plain numbers be used wherever a Value is taken.
 */
using System;
using System.Globalization;

namespace Alrenix.CarMerger
{
    /// <summary>
    /// A currency amount.
    /// </summary>
    [Serializable]
    public struct Value
    {
        static readonly string[] suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        [UnityEngine.SerializeField] double amount;

        public Value(double amount)
        {
            this.amount = amount;
        }

        /// <summary>
        /// Whole numbers below 1,000; above that one suffix a thousandfold with up to two decimals, so
        /// 1,500 gives "1.5K".
        /// </summary>
        public string ValueString
        {
            get
            {
                // Rounding comes first, so 999.6 becomes 1000 and then shows as "1K".
                double shown = Math.Round(amount);
                int suffix = 0;
                // Each pass divides by 1,000 and moves one suffix on, stopping at the last suffix:
                // 2,345,678 gives 2.345678 with suffix 2, shown as "2.35M"; Abs lets -1,500 show
                // as "-1.5K".
                while (Math.Abs(shown) >= 1000 && suffix < suffixes.Length - 1)
                {
                    shown /= 1000;
                    suffix++;
                }
                // Invariant culture keeps the dot as the decimal separator on any device, and
                // "0.##" drops trailing zeros, so 2,000 gives "2K".
                return shown.ToString(suffix == 0 ? "0" : "0.##", CultureInfo.InvariantCulture) + suffixes[suffix];
            }
        }

        public static implicit operator Value(double amount) => new Value(amount);

        public static Value operator +(Value a, Value b) => new Value(a.amount + b.amount);
        public static Value operator -(Value a, Value b) => new Value(a.amount - b.amount);
        public static Value operator *(Value a, Value b) => new Value(a.amount * b.amount);
        public static Value operator /(Value a, Value b) => new Value(a.amount / b.amount);
        public static bool operator <(Value a, Value b) => a.amount < b.amount;
        public static bool operator >(Value a, Value b) => a.amount > b.amount;
        public static bool operator <=(Value a, Value b) => a.amount <= b.amount;
        public static bool operator >=(Value a, Value b) => a.amount >= b.amount;
        public static bool operator ==(Value a, Value b) => a.amount == b.amount;
        public static bool operator !=(Value a, Value b) => a.amount != b.amount;

        public override bool Equals(object obj) => obj is Value other && other.amount == amount;

        public override int GetHashCode() => amount.GetHashCode();
    }
}
