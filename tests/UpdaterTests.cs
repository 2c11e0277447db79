using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BCD536HP_Wifi_Updater;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A socat null-modem cable: Updater is the end the program opens, Module the test's own end.
    /// </summary>
    class Cable : IDisposable
    {
        public readonly string Updater;
        public readonly SerialPort Module;
        readonly Process socat;

        public Cable(bool openModule = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            Updater = Path.Combine(dir, "ttyUpdater");
            // Raw mode with echo off passes bytes through unchanged; socat creates the two
            // symlinks some time after starting, hence the wait below.
            socat = Process.Start("socat", "pty,raw,echo=0,link=" + Updater + " pty,raw,echo=0,link=" + dir + "/ttyModule");
            while (!File.Exists(dir + "/ttyModule") || !File.Exists(Updater))
            {
                Thread.Sleep(20);
            }
            // The 3000 ms timeout makes a missing byte throw a TimeoutException instead of hanging
            // the test.
            Module = new SerialPort(dir + "/ttyModule", 115200) { ReadTimeout = 3000 };
            if (openModule)
            {
                Module.Open();
            }
        }

        public SerialPort OpenUpdater()
        {
            SerialPort port = new SerialPort(Updater, 115200) { ReadTimeout = 3000 };
            port.Open();
            return port;
        }

        public byte[] Read(int size)
        {
            return WifiModule.Program.Read(Module, size);
        }

        /// <summary>Reads one frame at the module's end and answers it with the payload given; returns the request.</summary>
        public byte[] Answer(params byte[] payload)
        {
            byte[] header = Read(6);
            // Bytes 4 and 5 of the header are the payload length, low byte first; the returned
            // request keeps its 6-byte header.
            byte[] request = header.Concat(Read(header[4] + header[5] * 256)).ToArray();
            // The reply reuses the request's first four bytes (command and frame id) with a new
            // length, so Answer(0x00) to 04 06 05 00 11 00 … writes 04 06 05 00 01 00 00.
            Module.Write(header.Take(4).Concat(new byte[] { (byte)payload.Length, 0 }).Concat(payload).ToArray(), 0, 6 + payload.Length);
            return request;
        }

        public static byte[] VersionReply(string model)
        {
            // The version 0x1234 goes low byte first into bytes 0 and 1, byte 2 stays zero, and
            // the model name, at most 16 ASCII characters, starts at byte 3.
            byte[] reply = new byte[19];
            reply[0] = 0x34;
            reply[1] = 0x12;
            Encoding.ASCII.GetBytes(model).CopyTo(reply, 3);
            return reply;
        }

        public void Dispose()
        {
            Module.Close();
            socat.Kill();
        }
    }

    public class UpdateTests
    {
        /// <summary>
        /// Show is needed because PerformClick does nothing unless the button can be selected,
        /// which requires a visible form. The click handler blocks until the update ends, so the
        /// returned form already holds the final status.
        /// </summary>
        static Form1 Click(string port, string file, int readTimeout = 3000)
        {
            Form1 form = new Form1();
            form.comboBoxPort.Text = port;
            form.textBoxFile.Text = file;
            form.serialPort1.ReadTimeout = readTimeout;
            form.Show();
            form.buttonUpdate.PerformClick();
            return form;
        }

        [Fact]
        public void UpdateSendsTheFileToTheStandInModule()
        {
            using (Cable cable = new Cable(false))
            {
                DateTime started = DateTime.Now;
                string file = Path.GetTempFileName(), image = file + ".image";
                byte[] firmware = new byte[2500];
                new Random(1).NextBytes(firmware);
                File.WriteAllBytes(file, firmware);
                ProcessStartInfo start = new ProcessStartInfo("mono", typeof(WifiModule.Program).Assembly.Location + " " + cable.Module.PortName + " 1234 WIFI-MODULE " + image);
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                using (Process module = Process.Start(start))
                {
                    module.StandardOutput.ReadLine();
                    Form1 form = Click(cable.Updater, file);
                    module.Kill();
                    Assert.Equal("Update completed.", form.toolStripStatusLabel1.Text);
                    Assert.Equal(firmware, File.ReadAllBytes(image));
                    Assert.Equal("0x1234", form.labelVersion.Text);
                    Assert.Equal("WIFI-MODULE", form.labelModel.Text);
                    Assert.Equal(100, form.toolStripProgressBar1.Value);
                }
                // Single requires exactly one log file written since the test started.
                string log = new DirectoryInfo(Path.Combine(Application.StartupPath, "Log")).GetFiles().Single(f => f.LastWriteTime >= started).FullName;
                string[] lines = File.ReadAllLines(log);
                // Command 0x0001 with frame id 0 and no payload; the Rx line below has command
                // 0x0601, frame id 1, length 0x13 (19) and version bytes 34 12, showing the id
                // advancing.
                Assert.Contains(lines, l => l.Contains("\tTx 01 00 00 00 00 00 "));
                Assert.Contains(lines, l => l.Contains("\tRx 01 06 01 00 13 00 34 12 "));
            }
        }

        [Fact]
        public void NoFirmwareFileSendsNothing()
        {
            using (Cable cable = new Cable())
            {
                // An empty path fails File.Exists, so the port is never opened; the pause lets any
                // stray bytes arrive before BytesToRead is checked.
                Form1 form = Click(cable.Updater, "");
                Thread.Sleep(200);
                Assert.Equal("Choose a firmware file first.", form.toolStripStatusLabel1.Text);
                Assert.Equal(0, cable.Module.BytesToRead);
            }
        }

        [Fact]
        public void ModuleThatNeverAsksForBlocksGetsCancel()
        {
            using (Cable cable = new Cable())
            {
                // The module answers initialize, version and update (0x00 accepts) but never sends
                // 'C'. With the 500 ms timeout the transfer throws, and the cancel byte 0x18 is
                // what the task reads.
                Task<int> module = Task.Run(() =>
                {
                    cable.Answer();
                    cable.Answer(Cable.VersionReply("WIFI-MODULE"));
                    cable.Answer(0x00);
                    return cable.Module.ReadByte();
                });
                Form1 form = Click(cable.Updater, typeof(UpdateTests).Assembly.Location, 500);
                Assert.StartsWith("Update failed: ", form.toolStripStatusLabel1.Text);
                Assert.Equal(0x18, module.Result);
                // Checks that the finally block ran: port closed, log closed and button enabled
                // again.
                Assert.False(form.serialPort1.IsOpen || Logging.IsLogging() || !form.buttonUpdate.Enabled);
            }
        }

        [Fact]
        public void RefusedUpdateStopsBeforeTheTransfer()
        {
            using (Cable cable = new Cable())
            {
                Task module = Task.Run(() =>
                {
                    cable.Answer();
                    cable.Answer(Cable.VersionReply("WIFI-MODULE"));
                    // 0x01 refuses; the 'C' written afterwards would start a transfer if the
                    // updater went on, so no bytes may come back.
                    cable.Answer(0x01);
                    cable.Module.Write("C");
                });
                Form1 form = Click(cable.Updater, typeof(UpdateTests).Assembly.Location, 500);
                module.Wait();
                Thread.Sleep(200);
                Assert.Equal("The module refused the update.", form.toolStripStatusLabel1.Text);
                Assert.Equal(0, cable.Module.BytesToRead);
            }
        }
    }

    public class RuleTests
    {
        [Fact]
        public void ShortOrRefusingRepliesReturnFalse()
        {
            using (Cable cable = new Cable())
            using (SerialPort port = cable.OpenUpdater())
            {
                WiCED wiced = new WiCED(port);
                ushort version;
                byte[] model_name;
                // A two-byte reply is too short, so the call fails, yet the version is still taken
                // from those two bytes.
                Task module = Task.Run(() => cable.Answer(0x34, 0x12));
                Assert.False(wiced.GetVersionCommand(out version, out model_name));
                Assert.Equal(0x1234, version);

                Task<byte[]> update = Task.Run(() => cable.Answer());
                Assert.False(wiced.FirmwareUpdateCommand(Encoding.ASCII.GetBytes("ABCDEFGHIJKLMNOP")));
                byte[] expected = new byte[] { 0x55, 0xAA }.Concat(Encoding.ASCII.GetBytes("ABCDEFGHIJKLM")).Concat(new byte[] { 0xAA, 0x55 }).ToArray();
                Assert.Equal(expected, update.Result.Skip(6));

                module = Task.Run(() => cable.Answer(0x01));
                Assert.False(wiced.FirmwareUpdateCommand(new byte[16]));
                module.Wait();
            }
        }

        [Fact]
        public void FrameIdWrapsFrom255To0()
        {
            using (Cable cable = new Cable())
            using (SerialPort port = cable.OpenUpdater())
            {
                WiCED wiced = new WiCED(port);
                // After 257 initialize frames, the frame id in bytes 2 and 3 is 255 on the 256th
                // and wraps to 0 on the 257th, with byte 3 staying zero.
                Task<byte[][]> module = Task.Run(() => Enumerable.Range(0, 257).Select(i => cable.Answer()).ToArray());
                for (int i = 0; i < 257; i++)
                {
                    wiced.InitializeCommand();
                }
                Assert.Equal(new byte[] { 255, 0 }, module.Result[255].Skip(2).Take(2));
                Assert.Equal(new byte[] { 0, 0 }, module.Result[256].Skip(2).Take(2));
            }
        }

        [Fact]
        public void YModemSendsSizeBlocksPaddingAndRepeatsEot()
        {
            using (Cable cable = new Cable())
            using (SerialPort port = cable.OpenUpdater())
            {
                string file = Path.GetTempFileName();
                File.WriteAllBytes(file, Enumerable.Repeat((byte)0x11, 1100).ToArray());
                ToolStripProgressBar progress = new ToolStripProgressBar();
                Task<int> module = Task.Run(() =>
                {
                    cable.Module.Write("C");
                    byte[] block0 = cable.Read(1029);
                    // Block 0 is STX, number 0, its complement 0xFF, then 1024 data bytes and two
                    // check bytes, 1029 in all; the data here holds a space, a NUL and the size in
                    // decimal followed by a space.
                    Assert.Equal(new byte[] { 0x02, 0x00, 0xFF }, block0.Take(3));
                    Assert.Equal(" \0" + "1100 ", Encoding.ASCII.GetString(block0, 3, 7));
                    cable.Module.Write(new byte[] { 0x06, (byte)'C' }, 0, 2);
                    byte[] block1 = cable.Read(1029);
                    // The bar is expected to still read 0 when block 1 has arrived but has not yet
                    // been acknowledged.
                    int start = progress.Value;
                    cable.Module.Write(new byte[] { 0x06 }, 0, 1);
                    byte[] block2 = cable.Read(1029);
                    Assert.Equal(new byte[] { 0x02, 0x02, 0xFD }, block2.Take(3));
                    // 1100 − 1024 leaves 76 data bytes in block 2, and the remaining 948 are 0x1A.
                    Assert.Equal(Enumerable.Repeat((byte)0x1A, 1024 - 76), block2.Skip(3 + 76).Take(1024 - 76));
                    cable.Module.Write(new byte[] { 0x06 }, 0, 1);
                    Assert.Equal(0x04, cable.Module.ReadByte());
                    // A NAK of the first EOT must make the sender repeat it; the transfer ends
                    // only on an ACK.
                    cable.Module.Write(new byte[] { 0x15 }, 0, 1);
                    Assert.Equal(0x04, cable.Module.ReadByte());
                    cable.Module.Write(new byte[] { 0x06 }, 0, 1);
                    return start;
                });
                new YModem(port).TransferFile(file, progress);
                Assert.Equal(0, module.Result);
            }
        }

        [Fact]
        public void LoggingWritesHexLinesOnlyWhileOpen()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Writes before Open and after Close are dropped, so only the Tx line may appear.
            Logging.WriteBinData("Rx ", new byte[] { 0xFF });
            Logging.Open(dir, "12/13/2026 23:01:02.log");
            Logging.WriteBinData("Tx ", new byte[] { 0x01, 0xAB });
            Logging.Close();
            Logging.WriteBinData("Rx ", new byte[] { 0xFF });
            string[] lines = File.ReadAllLines(Path.Combine(dir, "12_13_2026_23_01_02.log"));
            Assert.Single(lines);
            // Each line is the time as HH:mm:ss.fff, a tab, the prefix, then each byte as two
            // upper-case hex digits followed by a space.
            Assert.Matches("^" + DateTime.Now.ToString("HH") + @":\d\d:\d\d\.\d{3}\tTx 01 AB $", lines[0]);
        }
    }
}
