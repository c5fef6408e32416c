// Stand-in for an I-7080(B) counter/frequency module (not the real device): listens on
// 127.0.0.1:PORT and answers the I-7080's DCON commands from the state it keeps.
// I7080 PORT [--address AA] [--name 7080B] [--firmware B2.07] [--init]
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LANNOTRA
{
    public class I7080
    {
        int address = 1, TT = 0x50, CC = 0x06, FF = 0x00, delay = 0, alarmLatched = 0;
        string name = "7080B", firmware = "B2.07";
        bool init = false;
        // 每通道的脈波頻率 (Hz), 最大值, 預設值
        int[] rate = { 500, 7 };
        uint[] maximum = { 1000, 0xFFFFFFFF };
        uint[] preset = { 0, 0 };
        DateTime start = DateTime.Now;
        // 主機看門狗: 啟用, 逾時 (0.1 s), 已逾時
        bool wdtEnabled = true, wdtTimedOut = false;
        int wdtTimeout = 0x1E;
        DateTime lastCmd = DateTime.MinValue;

        public static void Main(string[] args)
        {
            I7080 module = new I7080();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--address") module.address = Convert.ToInt32(args[++i], 16);
                else if (args[i] == "--name") module.name = args[++i];
                else if (args[i] == "--firmware") module.firmware = args[++i];
                else if (args[i] == "--init") module.init = true;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("I7080 stand-in " + module.name + " " + module.firmware + " at address " + module.address.ToString("X2") + " on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => module.Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            StringBuilder line = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) >= 0)
            {
                if (c != '\r')
                {
                    line.Append((char)c);
                    continue;
                }
                string reply;
                lock (this)
                    reply = Answer(line.ToString());
                line.Clear();
                if (reply != null)
                {
                    byte[] data = Encoding.ASCII.GetBytes(reply + "\r");
                    stream.Write(data, 0, data.Length);
                }
            }
            client.Close();
        }

        static string CheckSum(string text)
        {
            int sum = 0;
            foreach (char c in text)
                sum += c;
            return (sum & 0xFF).ToString("X2");
        }

        // 一個命令的回應; 位址不符、語法錯誤或檢查碼錯誤時不回應 (null)
        string Answer(string cmd)
        {
            bool checkSum = (FF & 0x40) != 0;
            if (checkSum)
            {
                if (cmd.Length < 5 || CheckSum(cmd.Substring(0, cmd.Length - 2)) != cmd.Substring(cmd.Length - 2))
                    return null;
                cmd = cmd.Substring(0, cmd.Length - 2);
            }
            if (cmd.Length < 4 || cmd.Substring(1, 2) != address.ToString("X2"))
                return null;
            string reply = Execute(cmd[0] + cmd.Substring(3));
            return reply == null ? null : reply + (checkSum ? CheckSum(reply) : "");
        }

        string Execute(string cmd)
        {
            string AA = address.ToString("X2");
            if (lastCmd != DateTime.MinValue && wdtEnabled && (DateTime.Now - lastCmd).TotalMilliseconds > wdtTimeout * 100)
                wdtTimedOut = true;
            lastCmd = DateTime.Now;
            switch (cmd)
            {
                case "$2": return "!" + AA + TT.ToString("X2") + CC.ToString("X2") + FF.ToString("X2");
                case "$M": return "!" + AA + name;
                case "$F": return "!" + AA + firmware;
                case "#0": case "#1": return ">" + Count(cmd[1] - '0').ToString("X8");
                case "$30": case "$31": return "!" + AA + maximum[cmd[2] - '0'].ToString("X8");
                case "@G0": case "@G1": return "!" + AA + preset[cmd[2] - '0'].ToString("X8");
                case "@DI":
                    Count(0);
                    Count(1);
                    int alarm = TT == 0x51 ? 0 : alarmLatched;
                    return "!" + AA + alarm.ToString("X") + "0" + alarm.ToString("X") + "00";
                case "~0": return "!" + AA + (wdtTimedOut ? "04" : "00");
                case "~2": return "!" + AA + (wdtEnabled ? "1" : "0") + wdtTimeout.ToString("X2");
                case "~RD": return "!" + AA + delay.ToString("X2");
            }
            try
            {
                if (cmd.StartsWith("~RD") && cmd.Length == 5)
                {
                    int value = Convert.ToInt32(cmd.Substring(3), 16);
                    if (value > 0x1E)
                        return "?" + AA;
                    delay = value;
                    return "!" + AA;
                }
                if (cmd[0] == '%' && cmd.Length == 9)
                {
                    int NN = Convert.ToInt32(cmd.Substring(1, 2), 16);
                    int newTT = Convert.ToInt32(cmd.Substring(3, 2), 16);
                    int newCC = Convert.ToInt32(cmd.Substring(5, 2), 16);
                    int newFF = Convert.ToInt32(cmd.Substring(7, 2), 16);
                    if (newTT < 0x50 || newTT > (name.Contains("B") ? 0x52 : 0x51) || ((newCC != CC || ((newFF ^ FF) & 0x40) != 0) && !init))
                        return "?" + AA;
                    address = NN;
                    TT = newTT;
                    CC = newCC;
                    FF = newFF;
                    return "!" + NN.ToString("X2");
                }
            }
            catch (FormatException)
            {
            }
            return null;
        }

        // 從預設值以固定頻率往最大值計數, 超過最大值回到預設值並鎖住警報; 頻率模式傳回頻率 (Hz)
        uint Count(int ch)
        {
            // Frequency mode here returns the fixed rate at once, 500 or 7 Hz, with no gate time
            // applied, unlike a real I-7080, which measures over its gate time.
            if (TT == 0x51)
                return (uint)rate[ch];
            // Counts follow elapsed time since startup at a fixed rate per channel, not pulses at
            // an input as on a real I-7080: channel 0 at 500 Hz runs from 0 to 1000 (span 1001),
            // so after 2.1 s it has passed 1050 pulses, latched alarm bit 0 and reads 49.
            ulong pulses = (ulong)((DateTime.Now - start).TotalSeconds * rate[ch]);
            ulong span = (ulong)maximum[ch] - preset[ch] + 1;
            if (pulses >= span)
                alarmLatched |= 1 << ch;
            return (uint)(preset[ch] + pulses % span);
        }
    }
}
