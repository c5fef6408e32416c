/*
 * Tests CIO.SendCmd framing and checksums and the grade it raises on success and on failure. It
 * then tests SaveServiceCmd and the static OffLineIO store, which needs no module.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace LANNOTRA.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CommandAndReplyWithChecksumOffAndOn()
        {
            using (Device device = new Device("--init"))
            {
                Assert.Equal(new[] { 0 }, Device.Grades(() => Assert.Equal("!01500600", device.io.SendCmd("$012"))));
                Assert.Equal("!01", device.io.SendCmd("%0101500640"));
                device.io.FF = 0x40;
                Assert.Equal("!01500640", device.io.SendCmd("$012"));
            }
        }

        [Fact]
        public void NoReplyRaisesGrade2()
        {
            using (Device device = new Device())
                Assert.Equal(new[] { 2 }, Device.Grades(() => Assert.Null(device.io.SendCmd("$022"))));
        }

        [Fact]
        public void ReplyWithWrongChecksumRaisesGrade3()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            CIO io = new CIO { FF = 0x40, stream = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port).GetStream() };
            // The correct checksum of !01500640 is 0xB1 (the character sum 433 masked to a byte),
            // so 00 must be rejected; the reply already sits in the socket before SendCmd asks.
            byte[] reply = Encoding.ASCII.GetBytes("!0150064000\r");
            listener.AcceptTcpClient().GetStream().Write(reply, 0, reply.Length);
            Assert.Equal(new[] { 3 }, Device.Grades(() => Assert.Null(io.SendCmd("$012"))));
            listener.Stop();
        }

        [Fact]
        public void SaveServiceCmdWritesEachCommandAndReply()
        {
            using (Device device = new Device())
            {
                device.io.SendCmd("$012");
                device.io.SendCmd("$01M");
                device.io.SendCmd("$012");
                string path = Path.Combine(Path.GetTempPath(), "dcon_service");
                device.io.SaveServiceCmd(path, "7080B_B207.csv", "7080B");
                // The repeated $012 is written only once.
                Assert.Equal(new[] { "ID,Command,Response", "7080B,$012,!01500600", "7080B,$01M,!017080B" }, File.ReadAllLines(Path.Combine(path, "7080B_B207.csv")));
            }
        }

        [Fact]
        public void OffLineIOGetsReplacesAndAdds()
        {
            int index = 5, delay = -1;
            Assert.Equal("", OffLineIO.GetCmd(7, "MODULE_CONFIG", ref index));
            Assert.Equal(-1, index);
            Assert.Equal("", OffLineIO.SetCmd(null, 1, 7, ref index, "25", "MODULE_CONFIG", "01500600"));
            OffLineIO.SetCmd(null, 1, 7, ref delay, "7E", "DELAY", "RD05");
            Assert.Equal(new[] { 0, 1 }, new[] { index, delay });
            index = -1;
            Assert.Equal("2501500600", OffLineIO.GetCmd(7, "MODULE_CONFIG", ref index));
            Assert.Equal("2501500600", OffLineIO.SetCmd(null, 1, 7, ref index, "25", "MODULE_CONFIG", "02510604"));
            // Codes 25 and 7E are the ASCII of % and ~, and the address passed to SetCmd, 1, is
            // inserted as 01; the replaced config comes first and the added delay second.
            Assert.Equal(new[] { "%0102510604", "~01RD05" }, OffLineIO.GetDCONCmds(7));
        }
    }
}
