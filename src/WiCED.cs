/*
 * Drives a module over a serial port with a request/response protocol. Each command method fills a
 * WiCedPacket, sends it, blocks until a reply frame arrives, and then reads its results from the
 * same packet object, whose fields now hold the reply. A frame is a six-byte little-endian header
 * (command, frame id, payload length) followed by the payload, and each frame sent or received is
 * logged as hex. The WiCED instance holds the frame counter that all its commands share, and
 * nothing synchronizes them on the port.
 */
using System.Collections.Generic;
using System.Linq;

namespace BCD536HP_Wifi_Updater
{
    class WiCED
    {
        /// <summary>
        /// Command codes, sent low byte first as the first two header bytes; the high byte groups
        /// related operations.
        /// </summary>
        const ushort WICED_INIT						                =0x0001;

        const ushort WICED_NETWORK_UP				                =0x0101; 
        const ushort WICED_NETWORK_DOWN				                =0x0102; 
        const ushort WICED_NETWORK_IS_UP			                =0x0103; 

        const ushort WICED_TCP_SEND_PACKET			                =0x0201; 
        const ushort WICED_TCP_RECEIVE				                =0x0202; 
        const ushort WICED_TCP_STREAM_INIT			                =0x0210;
        const ushort WICED_TCP_STREAM_DEINIT		                =0x0211;
        const ushort WICED_TCP_STREAM_WRITE			                =0x0212; 
        const ushort WICED_TCP_STREAM_FLUSH			                =0x0213;
        const ushort WICED_TCP_CREATE_SOCKET		                =0x0221;
        const ushort WICED_TCP_BIND					                =0x0222;
        const ushort WICED_TCP_CONNECT				                =0x0223;
        const ushort WICED_TCP_LISTEN				                =0x0224; 
        const ushort WICED_TCP_ACCEPT				                =0x0225;
        const ushort WICED_TCP_DISCONNECT			                =0x0226;
        const ushort WICED_TCP_DELETE_SOCKET		                =0x0227;

        const ushort WICED_UDP_CREATE_SOCKET		                =0x0231; 
        const ushort WICED_UDP_SEND					                =0x0232; 
        const ushort WICED_UDP_RECEIVE				                =0x0233; 
        const ushort WICED_UDP_REPLY				                =0x0234; 
        const ushort WICED_UDP_DELETE_SOCKET		                =0x0235; 
        const ushort WICED_UDP_PACKET_GET_INFO		                =0x0236;

        const ushort WICED_HOSTNAME_LOOKUP		    				=0x0301;

        const ushort WICED_IP_GET_IPV4_ADDRESS      				=0x0401;
        const ushort WICED_IP_GET_IPV6_ADDRESS      				=0x0402;
        const ushort WICED_IP_GET_GETWAY_ADDRESS    				=0x0403;
        const ushort WICED_IP_GET_NETMASK			                =0x0404;

        const ushort WICED_WPS_ENROLLEE				                =0x0501;
        const ushort WICED_WIFI_SCAN_NETWORKS		                =0x0502;

        const ushort WICED_FW_GET_VERSION			                =0x0601;
        const ushort WICED_MAC_GET_ADDRESS			                =0x0602; 
        const ushort WICED_INTERNAL_INFO			                =0x0603;
        const ushort WICED_FW_UPDATE                                =0x0604;
        const ushort WICED_SETTING_PARAM                            =0x0605;

        /// <summary>
        /// Frame counter copied into each request. After every exchange it is incremented and
        /// masked to 0..255, so 255 wraps to 0 even though the header field holds 16 bits.
        /// </summary>
        ushort FrameId;
        System.IO.Ports.SerialPort com;

        public WiCED(System.IO.Ports.SerialPort com)
        {
            FrameId = 0;
            this.com = com;
        }

        /// <summary>
        /// Sends WICED_INIT with an empty payload and waits for a reply, but the reply's contents
        /// are not examined and the result is always true.
        /// </summary>
        public bool InitializeCommand()
        {
            List<byte> payload = new List<byte>();
            WiCedPacket pkt = new WiCedPacket();
            pkt.Command = WICED_INIT;
            pkt.FrameId = FrameId;
            pkt.Length = (ushort)payload.Count;
            pkt.Payload = payload.ToArray();
            pkt.Send(this.com);
            pkt.Recv(this.com);
            FrameId++;
            FrameId &= 0xFF;
            return true;
        }

        /// <summary>
        /// Returns true only when the reply payload has at least 19 bytes. The version comes from
        /// payload bytes 0-1, low byte first, so 0x34, 0x12 gives 0x1234; it is still set for
        /// payloads of 2 to 18 bytes, while model_name stays 16 zero bytes unless all 19 bytes
        /// arrive.
        /// </summary>
        public bool GetVersionCommand(out ushort version, out byte[] model_name)
        {
            bool bRet = false;
            List<byte> payload = new List<byte>();
            model_name = new byte[16];
            WiCedPacket pkt = new WiCedPacket();
            pkt.Command = WICED_FW_GET_VERSION;
            pkt.FrameId = FrameId;
            pkt.Length = (ushort)payload.Count;
            pkt.Payload = payload.ToArray();
            pkt.Send(this.com);
            pkt.Recv(this.com);
            FrameId++;
            FrameId &= 0xFF;
            version = 0;
            if (pkt.Length >= 2)
            {
                version = (ushort)(pkt.Payload[0] + pkt.Payload[1] * 256);
            }
            if (pkt.Length >= 19)
            {
                for (int i = 0; i < 16; i++)
                {
                    // Byte 2 of the reply is skipped; the model name occupies payload bytes 3
                    // through 18.
                    model_name[i] = pkt.Payload[3 + i];
                }
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Builds a 17-byte payload: 0x55 0xAA, a 13-byte model name, then 0xAA 0x55. Longer names
        /// are cut to 13 bytes, so a 16-byte name from GetVersionCommand sends only its first 13
        /// bytes. Shorter names are padded with zeros, and null sends 13 zeros. Success means the
        /// reply's first payload byte is 0x00, and an empty reply payload gives false.
        /// </summary>
        public bool FirmwareUpdateCommand(byte[] model_name)
        {
            List<byte> payload = new List<byte>();
            if (model_name == null)
            {
                model_name = new byte[13];
            }
            WiCedPacket pkt = new WiCedPacket();
            pkt.Command = WICED_FW_UPDATE;
            pkt.FrameId = FrameId;
            payload.Add(0x55);
            payload.Add(0xAA);
            for (int j = 0; j < 13; j++)
            {
                if ((model_name.Length) > j)
                {
                    payload.Add(model_name[j]);
                }
                else
                {
                    payload.Add(0x00);
                }
            }
            payload.Add(0xAA);
            payload.Add(0x55);
            pkt.Length = (ushort)payload.Count;
            pkt.Payload = payload.ToArray();
            pkt.Send(this.com);
            pkt.Recv(this.com);
            FrameId++;
            FrameId &= 0xFF;
            bool bRet = false;
            if (pkt.Payload.Length >= 1)
            {
                bRet = pkt.Payload[0] == 0x00;
            }
            return bRet;
        }
    }

    /// <summary>
    /// One protocol frame used in both directions: Send serializes its fields, and Recv overwrites
    /// them with the incoming frame.
    /// </summary>
    public class WiCedPacket
    {
        public ushort Command;
        public ushort FrameId;
        public ushort Length;
        /// <summary>
        /// Send writes only 6 + Length bytes, so Length must not exceed this array's size. The
        /// command methods keep the two equal by setting both from the same list.
        /// </summary>
        public byte[] Payload = new byte[2048];

        /// <summary>
        /// Writes Command, FrameId and Length as little-endian 16-bit values, so a Length of 17
        /// becomes 0x11 0x00. It then appends the whole Payload array, and the log shows that
        /// entire buffer.
        /// </summary>
        public void Send(System.IO.Ports.SerialPort com)
        {
            List<byte> data = new List<byte>();
            data.Add((byte)(this.Command >> 0));
            data.Add((byte)(this.Command >> 8));
            data.Add((byte)(this.FrameId >> 0));
            data.Add((byte)(this.FrameId >> 8));
            data.Add((byte)(this.Length >> 0));
            data.Add((byte)(this.Length >> 8));
            data.AddRange(this.Payload);
            byte[] buff = data.ToArray();
            Logging.WriteBinData("Tx ", buff);
            com.Write(buff, 0, 6 + this.Length);
        }

        /// <summary>
        /// Loops until all six header bytes arrive, because SerialPort.Read may return fewer bytes
        /// than requested. It then allocates a payload of exactly the announced length and fills it
        /// the same way, so a header with Length 0 leaves an empty Payload.
        /// </summary>
        public void Recv(System.IO.Ports.SerialPort com)
        {
            byte[] wicedHeader = new byte[6];
            int size = 6;
            int offset = 0;
            while (offset < size)
            {
                offset += com.Read(wicedHeader, offset, size - offset);
            }
            Command = (ushort)(wicedHeader[0] + wicedHeader[1] * 256);
            FrameId = (ushort)(wicedHeader[2] + wicedHeader[3] * 256);
            Length = (ushort)(wicedHeader[4] + wicedHeader[5] * 256);
            Payload = new byte[Length];
            size = Length;
            offset = 0;
            while (offset < size)
            {
                offset += com.Read(Payload, offset, size - offset);
            }
            List<byte> data = new List<byte>();
            data.AddRange(wicedHeader);
            data.AddRange(Payload);
            byte[] buff = data.ToArray();
            Logging.WriteBinData("Rx ", buff);
        }
    }
}
