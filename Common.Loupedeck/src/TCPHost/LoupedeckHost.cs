/*
 * Runs a TCP listener on a background task that serves one console connection at a time and raises
 * DataRecieved for every JSON message it parses, while SendMessage writes ASCII text to whichever
 * client is connected at that moment. _server and _client are shared between the listener task and
 * callers on other threads. When the listener ends it stops and clears _server so that Start can
 * open a new one.
 */
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Helpers;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Loupedeck.TCPHost
{
    internal class LoupedeckHost
    {
        private TcpListener _server;
        private TcpClient _client;

        public Action<LoupedeckRecievedData> DataRecieved;

        public void Restart()
        {
            Stop();
            Start();
        }

        public void Stop()
        {
            Interlocked.Exchange(ref _server, null)?.Stop();
        }

        public void Start()
        {
            if (_server != null) return;
            var server = new TcpListener(ServerInfo.LISTENER_HOST, ServerInfo.LISTENER_PORT);
            _server = server;
            // The loop runs on the thread pool so Start returns at once, and DataRecieved is
            // raised on this task's thread, not the caller's.
            Task.Run(() =>
            {
                try
                {
                    server.Start();
                    var bytes = new byte[256];
                    while (true)
                    {
                        _client = server.AcceptTcpClient();
                        try
                        {
                        var stream = _client.GetStream();
                        int bytesLenght;
                        // Each read of up to 256 bytes is parsed on its own as one message, and
                        // unparsable reads are dropped. Read returning 0 means the console closed
                        // the connection, after which the next client is accepted.
                        while ((bytesLenght = stream.Read(bytes, 0, bytes.Length)) != 0)
                        {
                            try
                            {
                                var recivedData = JsonConvert.DeserializeObject<LoupedeckRecievedData>(Encoding.ASCII.GetString(bytes, 0, bytesLenght));
                                DataRecieved?.Invoke(recivedData);
                            }
                            catch (Exception) {  }
                        }
                        }
                        catch (IOException) { }
                        finally { _client.Close(); }
                    }
                }
                catch (SocketException) { return; }
                finally
                {
                    server.Stop();
                    Interlocked.CompareExchange(ref _server, null, server);
                }
            });
        }
        public void SendMessage(string message)
        {
            var client = _client;
            if (client == null
                || !client.Connected
                || string.IsNullOrEmpty(message)) return;
            try
            {
                var stream = client.GetStream();
                var data = Encoding.ASCII.GetBytes(message);
                stream.Write(data, 0, data.Length);
                stream.Flush();
            }
            catch (ArgumentOutOfRangeException) { client.Close(); }
            catch (IOException) { client.Close(); }
            catch (InvalidOperationException) { }
        }
    }
}
