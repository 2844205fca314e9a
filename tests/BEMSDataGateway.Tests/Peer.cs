/*
 * Plays the control server over loopback by listening on a free port and accepting the gateway's
 * connection. It then exchanges frames whose first three Int32 fields are the length, the type and
 * the subtype. A test writes Port into the gateway settings, calls Accept, then alternates Read
 * and Send. Responses and Next turn IcosComm's iCosResponse events into a queue that a test can
 * wait on with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Xunit;

namespace BEMSDataGateway.Tests
{
    /// <summary>
    /// The control server's side of one connection, played by the test on 127.0.0.1.
    /// </summary>
    public sealed class Peer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which the constructor reads back into Port.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private Socket socket;
        public readonly int Port;

        public Peer()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Accept(int seconds = 5)
        {
            // Poll takes microseconds, so 5 seconds is 5,000,000. The test fails with a message
            // instead of blocking forever in AcceptSocket.
            Assert.True(listener.Server.Poll(seconds * 1000000, SelectMode.SelectRead), "no connection came");
            socket = listener.AcceptSocket();
            // With a 5000 ms receive timeout, a gateway that goes silent makes Read throw rather
            // than hang the test.
            socket.ReceiveTimeout = 5000;
        }

        /// <summary>
        /// One frame, or null when the gateway closed the connection.
        /// </summary>
        public byte[] Read()
        {
            byte[] length = new byte[4];
            if (!Fill(length, 0)) return null;
            // The length field counts the whole frame, including its own 4 bytes. A length of 16
            // gives a 16-byte frame, with the 4 length bytes copied in and 12 more read from
            // offset 4.
            byte[] frame = new byte[BitConverter.ToInt32(length, 0)];
            Array.Copy(length, frame, 4);
            Assert.True(Fill(frame, 4));
            return frame;
        }

        private bool Fill(byte[] buffer, int offset)
        {
            while (offset < buffer.Length)
            {
                int read = socket.Receive(buffer, offset, buffer.Length - offset, SocketFlags.None);
                // Receive returns 0 only when the other side has closed the connection.
                if (read == 0) return false;
                offset += read;
            }
            return true;
        }

        public static string Kind(byte[] frame)
        {
            // Type sits at offset 4 and subtype at offset 8. The login response sent below reads
            // as "6/2".
            return BitConverter.ToInt32(frame, 4) + "/" + BitConverter.ToInt32(frame, 8);
        }

        public void Send(byte[] packet)
        {
            socket.Send(packet);
        }

        public void SendLoginResponse(int result)
        {
            // nLength is the marshalled size of the struct, so the frame announces its own full
            // length, as Read expects.
            Send(new iCosLogInResponse { nLength = Marshal.SizeOf(typeof(iCosLogInResponse)), nType = 6, nSubType = 2, nResult = result }.Serialize());
        }

        public void Drop()
        {
            socket.Close();
        }

        /// <summary>
        /// Collects what IcosComm raises on iCosResponse.
        /// </summary>
        public static BlockingCollection<Tuple<string, string, object>> Responses(IcosComm icos)
        {
            var responses = new BlockingCollection<Tuple<string, string, object>>();
            // The handler runs on whichever thread raises the event, and BlockingCollection lets
            // the test thread take from it safely.
            icos.iCosResponse += (id, type, subType, obj) => responses.Add(Tuple.Create(id, type + "/" + subType, obj));
            return responses;
        }

        public static Tuple<string, string, object> Next(BlockingCollection<Tuple<string, string, object>> responses)
        {
            Tuple<string, string, object> response;
            // Waits up to 5000 ms for one event.
            Assert.True(responses.TryTake(out response, 5000), "no response came");
            return response;
        }

        public void Dispose()
        {
            if (socket != null) socket.Close();
            listener.Stop();
        }
    }
}
