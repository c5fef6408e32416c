/*
 * Small helpers shared by the library: firmware strings to numbers and fixed-width uppercase hex.
 */
using System;
using System.Globalization;

namespace LANNOTRA
{
    public class Utility
    {
        public static string assemName = typeof(Utility).Assembly.GetName().Name;
        public static string assemVer = typeof(Utility).Assembly.GetName().Version.ToString();

        //-------------------------------------------
        // 是否記錄通訊協定 (由主程式設定)
        //-------------------------------------------
        public static bool LogProtocol = false;

        //-------------------------------------------
        // "B2.07" => 0xB207
        //-------------------------------------------
        public static int ToFirmware(string firmware)
        {
            string digits = string.Empty;
            foreach (char c in firmware)
            {
                // Separators such as '.' are dropped; a string with no hex digit gives 0.
                if (Uri.IsHexDigit(c))
                    digits += c;
            }
            return digits.Length == 0 ? 0 : int.Parse(digits, NumberStyles.HexNumber);
        }

        public static string Hex(int value, int digits)
        {
            // Pads to at least digits places but never truncates: Hex(10, 2) is "0A", and
            // Hex(0x123, 2) is "123".
            return value.ToString("X" + digits);
        }
    }
}
