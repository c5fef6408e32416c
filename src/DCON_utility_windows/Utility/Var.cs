/*
 * Holds shared display texts: type code names indexed by code, and the messages for no response,
 * checksum errors and a refused baud or checksum change.
 */
namespace LANNOTRA
{
    public class Var
    {
        //-------------------------------------------
        // Type code 名稱, 以 type code 為索引
        //-------------------------------------------
        public static string[] gsRangeCode = CreateRangeCode();

        public static string communicationConfigInfo = "The module does not respond. Check its address, baud rate, checksum and the connection.";
        public static string communicationConfigError = "The reply's checksum is wrong. Check the checksum setting.";
        public static string possibleInitConfigInfo = "The module refused the new baud rate or checksum. They can only be changed while the INIT* pin is wired to GND.";

        private static string[] CreateRangeCode()
        {
            // One entry per byte value, so any byte-sized TT is a valid index; codes other than
            // 0x50 to 0x52 stay null.
            string[] code = new string[0x100];
            code[0x50] = "Counter";
            code[0x51] = "Frequency";
            code[0x52] = "Counter Mode 52";
            return code;
        }
    }
}
