/*
 * Opens a named pipe server named after the state value in a callback URL, then runs the browser
 * handler with that URL. The whole URL must arrive through the pipe, and the handler must finish
 * within ten seconds.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Xunit;

namespace Program.Tests.P032
{
    public class BrowserHandlerTests
    {
        [Fact]
        public void TheRedirectUrlReachesThePipeNamedAfterItsState()
        {
            string state = "test" + Guid.NewGuid().ToString("N");
            string url = "com.example.desktop://callback?code=abc&state=" + state;
            // The pipe's name is the state value itself, which is how the handler finds where to
            // send the URL.
            using (var server = new NamedPipeServerStream(state, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            {
                // The wait for a connection begins before the handler starts, so a quick
                // connection is not missed.
                Task waiting = server.WaitForConnectionAsync();
                Task sending = Task.Run(() => EntryPoint.Run("CyvaVio.Authenticator.Desktop.BrowserHandler", url));
                Assert.True(waiting.Wait(TimeSpan.FromSeconds(10)));
                using (var reader = new StreamReader(server))
                {
                    // ReadToEnd returns once the handler closes its end of the pipe, so the text
                    // must be exactly the URL it was given.
                    Assert.Equal(url, reader.ReadToEnd());
                }
                Assert.True(sending.Wait(TimeSpan.FromSeconds(10)));
            }
        }
    }
}
