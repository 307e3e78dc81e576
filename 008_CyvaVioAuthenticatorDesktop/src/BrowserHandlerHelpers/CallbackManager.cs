using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace CyvaVio.Authenticator.Desktop.BrowserHandlerHelpers
{
    public class CallbackManager
    {
        private readonly string _name;
        private readonly CancellationToken _cancelToken;

        public CallbackManager(string name, CancellationToken cancelToken = default)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _cancelToken = cancelToken;
        }

        /// <summary>
        /// Blocks the calling thread until one client connects and closes its end, or until the
        /// token is cancelled.
        /// </summary>
        public string WaitForMessage()
        {
            //to receive and read message we need set 'WorldSid' access in PipeSecurity
            PipeSecurity ps = new PipeSecurity();
            // The pipe grants read/write to Everyone, which lets a handler process running under
            // another context deliver the callback.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            PipeAccessRule par = new PipeAccessRule(sid, PipeAccessRights.ReadWrite, AccessControlType.Allow);
            ps.AddAccessRule(par);

            // Allows at most one server instance under this name. A second wait on the same name
            // while one is open fails to create the pipe.
            using (var pipe = new NamedPipeServerStream(_name, PipeDirection.In, 1,
                                                        PipeTransmissionMode.Byte, PipeOptions.Asynchronous,
                                                        10000, 10000, ps))
            {
                // wait until pipe is connected
                var task = pipe.WaitForConnectionAsync(_cancelToken);
                // Wait rethrows cancellation as an AggregateException instead of returning, so it is
                // caught here and the IsCanceled branch handles it.
                try { task.Wait(); } catch (AggregateException) when (task.IsCanceled) { }
                if (!task.IsCanceled)
                {
                    using (var sr = new StreamReader(pipe))
                    {
                        // Reads until the client disconnects, so the sender must close the pipe
                        // for this call to return.
                        return sr.ReadToEnd();
                    }
                }
                else { return string.Empty;  }
            }
        }
    }
}
