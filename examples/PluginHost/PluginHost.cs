// Does DCON Utility's part, not the real host: connects to the module, reads its name and firmware
// as the host's search does, fills the CIO and calls the plug-in.
// PluginHost HOST:PORT [AA] [--debug] [--log] [--slot N] [--remote] [--ru87k]
// PluginHost --offline ID FIRMWARE [--slot N]
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace LANNOTRA
{
    public class PluginHost
    {
        /// <summary>
        /// The plug-in opens a Windows Forms dialog on this thread, and Windows Forms expects a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            CIO io = new CIO();
            List<string> rest = new List<string>();
            // Flags may come in any order; --slot takes the next argument as its number, and
            // whatever is left, in order, is HOST:PORT and AA, or ID and FIRMWARE with --offline.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--debug") io.ifDebug = 1;
                else if (args[i] == "--log") Utility.LogProtocol = true;
                else if (args[i] == "--slot") io.slotLocate = short.Parse(args[++i]);
                else if (args[i] == "--remote") io.isRemote = true;
                else if (args[i] == "--ru87k") io.module.ru87K = true;
                else if (args[i] == "--offline") io.isOffline = true;
                else rest.Add(args[i]);
            }
            EventCenter.ExceptionEvent += (source, msg) => Console.WriteLine("Exception: " + source + " " + msg);
            io.module.cfCh = 2;
            io.module.doCh = 2;
            if (io.isOffline)
            {
                io.module.ID = rest[0];
                io.module.Firmware = rest[1];
            }
            else
            {
                string[] hostPort = rest[0].Split(':');
                io.stream = new TcpClient(hostPort[0], int.Parse(hostPort[1])).GetStream();
                if (rest.Count > 1)
                    io.netAddress = Convert.ToInt32(rest[1], 16);
                string AA = Utility.Hex(io.netAddress, 2);
                string name = io.SendCmd("$" + AA + "M");
                if (name == null)
                {
                    // If the name query gets no answer, the module may want checksums, so the
                    // query is sent again with the checksum bit 0x40 set; the bit stays set for
                    // the firmware and config queries.
                    io.FF = 0x40;
                    name = io.SendCmd("$" + AA + "M");
                }
                string firmware = io.SendCmd("$" + AA + "F");
                string config = io.SendCmd("$" + AA + "2");
                if (name == null || firmware == null || config == null)
                {
                    Console.WriteLine("No module answers at address " + AA);
                    return 1;
                }
                // Each reply begins with ! and the two address digits, which Substring(3) drops; a
                // config reply such as !01500600 gives TT 0x50, CC 0x06 and FF 0x00, and this FF
                // replaces the one guessed above.
                io.module.ID = name.Substring(3);
                io.module.Firmware = firmware.Substring(3);
                io.TT = Convert.ToInt32(config.Substring(3, 2), 16);
                io.CC = Convert.ToInt32(config.Substring(5, 2), 16);
                io.FF = Convert.ToInt32(config.Substring(7, 2), 16);
                if (io.isRemote)
                {
                    int index = -1;
                    // In remote mode the config as read, e.g. 01500600, is kept before the plug-in
                    // runs, as MODULE_CONFIG under code 25 for this slot.
                    OffLineIO.SetCmd(io, io.netAddress, io.slotLocate, ref index, "25", "MODULE_CONFIG", config.Substring(1, 8));
                }
            }
            new CounterFreq().Execute(io, io.isOffline || io.isRemote);
            // Offline and remote runs print what is stored as MODULE_CONFIG for the slot once the
            // plug-in returns.
            if (io.isOffline || io.isRemote)
            {
                int index = -1;
                Console.WriteLine("MODULE_CONFIG: " + OffLineIO.GetCmd(io.slotLocate, "MODULE_CONFIG", ref index));
            }
            return 0;
        }
    }
}
