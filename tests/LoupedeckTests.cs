using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Loupedeck;
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Enums;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class LoupedeckHostTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The program's container is the start's; the console reaches only the history relays here.
        /// </summary>
        private class Relays : ICommonCommandMediatorContainer
        {
            public HistoryCommandManager HistoryCommands { get; } = new HistoryRelays();
            public BatchCommandManager BatchCommands => null;
            public ContentCommandManager ContentCommands => null;
            public FilesCommandManager FilesCommands => null;
            public ModesCommandManager ModesCommands => null;
            public ToolsCommandManager ToolsCommands => null;
            public LayersCommandManager LayersCommands => null;
            public MaskCommandManager MaskCommands => null;
            public ImageCommandManager ImageCommands => null;
            public PanelsVisibiltyCommandManager PanelsVisibilityCommands => null;
            public PresetsCommandManager PresetsCommands => null;
        }

        /// <summary>
        /// The host parses each read of up to 256 bytes as one message, so each message is padded
        /// to exactly 256 bytes and two messages never arrive in one read.
        /// </summary>
        private static void Send(NetworkStream stream, string message)
        {
            var bytes = Encoding.ASCII.GetBytes(message.PadRight(256));
            stream.Write(bytes, 0, bytes.Length);
        }

        private static TcpClient Connect()
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    var client = new TcpClient();
                    client.Connect("localhost", 61883);
                    client.ReceiveTimeout = (int)Timeout.TotalMilliseconds;
                    return client;
                }
                catch (SocketException) when (watch.Elapsed < Timeout)
                {
                    Thread.Sleep(50);
                }
            }
        }

        [Fact]
        public void ConsoleCommandsReachTheirRelaysBadOnesAreDroppedAndNavigationSendsTheLayout()
        {
            _ = TestSetup.Events;
            var relays = new Relays();
            var undone = new SemaphoreSlim(0);
            var redone = 0;
            relays.HistoryCommands.Undo.ActionExecute = () => undone.Release();
            relays.HistoryCommands.Redo.ActionExecute = () => redone++;
            relays.HistoryCommands.Redo.FunctionCanExecute = () => false;
            CommandMediatorContainer.Instance.RegisterMediatorContainer(relays);
            LoupedeckService.Instance.Init();

            using (var client = Connect())
            {
                var stream = client.GetStream();
                Send(stream, "{\"Type\":\"Command\",\"Name\":\"NoSuchCommand\"}");
                Send(stream, "{\"Type\":\"Command\",\"Name\":");
                Send(stream, "{\"Type\":\"Command\",\"Name\":\"Redo\"}");
                Send(stream, "{\"Type\":\"Command\",\"Name\":\"Undo\"}");

                // Messages are handled in order, so once Undo ran the ones before it are done.
                Assert.True(undone.Wait(Timeout));
                Assert.Equal(0, undone.CurrentCount);
                Assert.Equal(0, redone);

                TestSetup.Events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.GradientMask);
                var buffer = new byte[256];
                var read = stream.Read(buffer, 0, buffer.Length);
                var layout = JsonConvert.DeserializeObject<LoupedeckLayoutData>(Encoding.ASCII.GetString(buffer, 0, read));
                Assert.Equal(LoupedeckLayouts.Gradient, layout.mode);

                // Waits until the host has closed its side, so later navigation finds no console.
                client.Client.Shutdown(SocketShutdown.Send);
                while (stream.Read(buffer, 0, buffer.Length) != 0)
                {
                }
            }
        }
    }
}
