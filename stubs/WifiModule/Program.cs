// Stand-in for the Wi-Fi module, which is a device and is not rebuilt: a console program that plays
// the module's side of the frames of src/WiCED.cs and of the YModem transfer of src/YModem.cs on one
// end of a serial cable. Arguments: port, version (hex), model name, path for the received image.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace WifiModule
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            SerialPort port = new SerialPort(args[0], 115200);
            ushort version = Convert.ToUInt16(args[1], 16);
            byte[] model_name = new byte[16];
            Encoding.ASCII.GetBytes(args[2]).CopyTo(model_name, 0);
            port.Open();
            Console.WriteLine("Module ready on " + args[0]);
            for (; ; )
            {
                byte[] header = Read(port, 6);
                ushort command = (ushort)(header[0] + header[1] * 256);
                byte[] payload = Read(port, header[4] + header[5] * 256);
                Console.WriteLine("Command 0x" + command.ToString("X4"));
                byte[] reply = new byte[0];
                if (command == 0x0601)
                {
                    reply = new byte[19];
                    reply[0] = (byte)version;
                    reply[1] = (byte)(version >> 8);
                    model_name.CopyTo(reply, 3);
                }
                else if (command == 0x0604)
                {
                    bool accepted = payload.Length == 17 && payload[0] == 0x55 && payload[1] == 0xAA && payload[15] == 0xAA && payload[16] == 0x55;
                    for (int i = 0; accepted && i < 13; i++)
                    {
                        accepted = payload[2 + i] == model_name[i];
                    }
                    reply = new byte[] { (byte)(accepted ? 0x00 : 0x01) };
                }
                header[4] = (byte)reply.Length;
                header[5] = 0;
                port.Write(header, 0, 6);
                port.Write(reply, 0, reply.Length);
                if (command == 0x0604 && reply[0] == 0x00)
                {
                    Receive(port, args[3]);
                }
            }
        }

        static void Receive(SerialPort port, string path)
        {
            port.Write("C");
            string block0 = Encoding.ASCII.GetString(Read(port, 1029), 3, 1024);
            int size = int.Parse(block0.Substring(2, block0.IndexOf(' ', 2) - 2));
            port.Write(new byte[] { 0x06 }, 0, 1);
            port.Write("C");
            MemoryStream image = new MemoryStream();
            byte next = 1;
            for (; ; )
            {
                int b = port.ReadByte();
                if (b == 0x04)
                {
                    image.SetLength(size);
                    File.WriteAllBytes(path, image.ToArray());
                    port.Write(new byte[] { 0x06 }, 0, 1);
                    Console.WriteLine("Transfer finished: " + size + " bytes written to " + path);
                    return;
                }
                if (b == 0x18)
                {
                    Console.WriteLine("Transfer cancelled");
                    return;
                }
                if (b == 0x02)
                {
                    byte[] block = Read(port, 1028);
                    bool expected = block[0] == next;
                    if (expected)
                    {
                        image.Write(block, 2, 1024);
                        next++;
                    }
                    port.Write(new byte[] { (byte)(expected ? 0x06 : 0x15) }, 0, 1);
                }
            }
        }

        public static byte[] Read(SerialPort port, int size)
        {
            byte[] buff = new byte[size];
            for (int offset = 0; offset < size; )
            {
                offset += port.Read(buff, offset, size - offset);
            }
            return buff;
        }
    }
}
