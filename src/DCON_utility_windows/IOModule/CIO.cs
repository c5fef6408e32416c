/*
 * Carries one module's connection and settings and talks DCON over it. SendCmd frames an ASCII
 * command, adds the two-hex-digit checksum when bit 6 of FF is set, writes it, and reads bytes up
 * to the carriage return. Every outcome is reported through EventCenter.Config. Each answered
 * command is kept with its reply so SaveServiceCmd can write them as CSV. TT, CC, FF and
 * netAddress are shared state that the setting pages read and overwrite, so SendCmd's framing
 * follows whatever FF holds at call time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LANNOTRA
{
    //-------------------------------------------
    // 模組資料 (主程式搜尋模組時填入)
    //-------------------------------------------
    public class ModuleInfo
    {
        public string ID = string.Empty;
        public string Firmware = string.Empty;
        public short doCh = 0;
        public short cfCh = 0;
        public bool ru87K = false;
        public bool autoConfig = false;
    }

    public class CIO
    {
        public ModuleInfo module = new ModuleInfo();
        public short useInterface = 0;
        public short usePort = 0;
        public short supportedProtocol = 0;
        public short slotLocate = -1;
        public bool isRemote = false;
        public bool isOffline = false;
        public int ifDebug = 0;
        public int netAddress = 1;
        /// <summary>
        /// Type code, baud/parity code and flag byte. The low six bits of CC hold the baud code and
        /// its top two bits hold the parity; bit 6 of FF turns the checksum on.
        /// </summary>
        public int TT = 0x50, CC = 0x06, FF = 0x00;

        //-------------------------------------------
        // 主程式交給的模組連線, 讀取逾時 (ms)
        //-------------------------------------------
        public Stream stream = null;
        public int timeout = 500;

        /// <summary>
        /// Holds the latest reply per command, sorted by command text; only commands that got a
        /// valid reply are stored.
        /// </summary>
        SortedDictionary<string, string> serviceCmd = new SortedDictionary<string, string>();

        //-------------------------------------------
        // 送出 DCON 命令, 傳回回應 (不含檢查碼); 無回應或檢查碼錯誤傳回 null
        //-------------------------------------------
        public string SendCmd(string cmd)
        {
            bool checkSum = (FF & 0x40) != 0;
            string reply = null;
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(cmd + (checkSum ? CheckSum(cmd) : "") + "\r");
                stream.ReadTimeout = timeout;
                stream.Write(data, 0, data.Length);
                StringBuilder line = new StringBuilder();
                int c;
                // A return of -1 means the stream ended; it is turned into an exception so it
                // takes the no-response path below, as does any exception from writing, reading or
                // a read timeout.
                while ((c = stream.ReadByte()) != '\r')
                {
                    if (c < 0)
                        throw new IOException("closed");
                    line.Append((char)c);
                }
                reply = line.ToString();
            }
            catch (Exception)
            {
                EventCenter.Config(2, cmd, "No response");
                return null;
            }

            if (checkSum)
            {
                // A reply of fewer than three characters cannot hold data plus a two-digit
                // checksum; otherwise the last two characters must match the checksum of the rest.
                if (reply.Length < 3 || CheckSum(reply.Substring(0, reply.Length - 2)) != reply.Substring(reply.Length - 2))
                {
                    EventCenter.Config(3, cmd, reply);
                    return null;
                }
                reply = reply.Substring(0, reply.Length - 2);
            }
            serviceCmd[cmd] = reply;
            EventCenter.Config(0, cmd, reply);
            return reply;
        }

        public static string CheckSum(string text)
        {
            int sum = 0;
            foreach (char c in text)
                sum += c;
            // Only the low byte of the character sum counts: "$012" sums to 0x24+0x30+0x31+0x32 =
            // 0xB7, giving "B7".
            return Utility.Hex(sum & 0xFF, 2);
        }

        //-------------------------------------------
        // 將用過的命令及回應存成 CSV
        //-------------------------------------------
        public void SaveServiceCmd(string path, string file, string id)
        {
            Directory.CreateDirectory(path);
            List<string> lines = new List<string>();
            lines.Add("ID,Command,Response");
            foreach (KeyValuePair<string, string> cmd in serviceCmd)
                lines.Add(id + "," + cmd.Key + "," + cmd.Value);
            File.WriteAllLines(Path.Combine(path, file), lines.ToArray());
        }
    }
}
