using System;

namespace SyviRel.XFramework
{
    public class MagicValue
    {
        /// <summary>
        /// ID特殊值
        /// </summary>
        public const int IdNull = -1;

        /// <summary>
        /// Int32特殊值
        /// </summary>
        public const Int32 Int32Null = Int32.MinValue;

        /// <summary>
        /// Float特殊值
        /// </summary>
        public const Single FloatNull = Single.MinValue + 1;

        /// <summary>
        /// Double特殊值
        /// </summary>
        public const Double DoubleNull = Double.MinValue + 1;

        /// <summary>
        /// Decimal特殊值
        /// </summary>
        public const Decimal DecimalNull = Decimal.MinValue;

        /// <summary>
        /// DateTime特殊值
        /// </summary>
        public readonly static DateTime DateTimeNull = DateTime.MinValue;
    }
}
