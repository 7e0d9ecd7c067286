/*
 * Bundles a socket with a fixed 1024 * 99999-byte receive buffer and a StringBuilder for received
 * text.
 */
using System.Text;
using System.Net.Sockets;

namespace FileClient
{
    public class StateObject
    {
        public Socket workSocket = null;
        public const int BufferSize = 1024 * 99999;
        public byte[] buffer = new byte[BufferSize];
        public StringBuilder sb = new StringBuilder();
    }
}
