/*
 * Sends one string over a local named pipe: each send opens an outbound client connection to the
 * pipe named at construction, writes the text, then disposes the stream.
 */
using System;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.IO;

namespace CyvaVio.Authenticator.Desktop.BrowserHandler
{
    internal class CallbackManager
    {
        private readonly string _name;
        public int ClientConnectTimeoutSeconds { get; set; } = 10;

        public CallbackManager(string name)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public async Task SendMessageAsync(string args)
        {
            using (var client = new NamedPipeClientStream(
                ".", _name, PipeDirection.Out))
            {
                // ConnectAsync takes milliseconds, so the timeout is converted from seconds; for
                // example, the default 10 gives 10000.
                await client.ConnectAsync(ClientConnectTimeoutSeconds * 1000);

                using (var sw = new StreamWriter(client) { AutoFlush = true })
                {
                    await sw.WriteAsync(args);
                }
            }
        }
    }
}
