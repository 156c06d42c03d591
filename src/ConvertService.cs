using System;
using System.Globalization;

namespace Torvoza.Core
{
    public class ConvertService
    {
        /// <summary>
        /// The whole number that the value holds, as a number or as text; 0 for null, DBNull or
        /// anything that is no whole number.
        /// </summary>
        public static int ConvertToInt(object Value)
        {
            int Result;
            int.TryParse(Convert.ToString(Value, CultureInfo.InvariantCulture), out Result);
            return Result;
        }
    }
}
