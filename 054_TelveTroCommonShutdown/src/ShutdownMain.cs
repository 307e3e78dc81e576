using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace TelveTro.Common.Shutdown
{
    /// <summary>
    /// This class closes processes gently and executes an executable file next.
    /// </summary>
    public sealed class ShutdownMain
    {
        /// <summary>
        /// Closes processes gently, executes an executable file next.
        /// </summary>
        /// <param name="args">A list of strings representing command line arguments.</param>
        /// <returns>0 if everything went well, 1 if bad arguments were supplied,
        /// 2 if file to be executed doesn't exist, 3 if processes refuse to close, 4 if wait parameter is invalid.</returns>
        [STAThread]
        private static int Main(string[] args)
        {
            int waitCount = 60;
            int waitPos = FindWaitArgument(args);

            string[] newArgs = null;

            if (waitPos == -2)
            {
                return 4;
            }
            else if (waitPos == -1)
            {
                newArgs = new string[args.Length];
                Array.Copy(args, newArgs, args.Length);
            }
            else
            {
                newArgs = CopyArrayRemoveAtPosition(args, waitPos);

                try
                {
                    // The text after the first two characters is parsed as a whole int; any
                    // non-number or an out-of-range value gives exit code 4.
                    waitCount = Convert.ToInt32(args[waitPos].Substring(2), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return 4;
                }
                catch (OverflowException)
                {
                    return 4;
                }
            }


            if (newArgs.Length < 1)
            {
                return 1;
            }

            // The first remaining argument is matched as a process name, so it is given without
            // path or extension.
            Process[] allProcesses = Process.GetProcessesByName(newArgs[0]);        //Get all processes with that name

            foreach (Process proc in allProcesses)          //close the processes
            {
                // This only asks the process to close its main window. A process without a window,
                // or one that ignores the request, keeps running and leads to exit code 3.
                proc.CloseMainWindow();
            }

            // Each poll sleeps 500 ms, so the wait value counts seconds: w=10 gives 20 polls,
            // about 10 seconds. A zero or negative value skips the wait entirely.
            int waitSeconds = checked(waitCount * 2);
            bool processesStillRunning = ProcessesAreStillRunning(allProcesses);

            int i = 0;
            while (i < waitSeconds && processesStillRunning)
            {
                Thread.Sleep(500);

                processesStillRunning = ProcessesAreStillRunning(allProcesses);

                i++;
            }

            if (processesStillRunning)   //no proper respons from processes
            {
                return 3;
            }


            if (newArgs.Length == 1)            //no file to be started and no arguments
            {
                return 0;
            }

            // A relative path is checked against the current directory.
            if (!File.Exists(newArgs[1]))         // file to be started doesn't exist
            {
                return 2;
            }

            //start executable file
            if (newArgs.Length == 2)
            {
                Process.Start(newArgs[1]);
            }
            else
            {
                StringBuilder b = new StringBuilder();

                for (int l = 2; l < newArgs.Length; l++)
                {
                    // Arguments are joined with single spaces and no quoting, so an argument
                    // containing spaces reaches the started program split in pieces.
                    b.Append(newArgs[l]).Append(" ");
                }

                Process.Start(newArgs[1], b.ToString());
            }

            return 0;   // everything went well
        }//Main

        private static bool ProcessesAreStillRunning(Process[] processes)
        {
            bool result = false;

            foreach (Process proc in processes)
            {
                if (!proc.HasExited)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        private static int FindWaitArgument(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i].Trim();

                // Only the first w= argument counts; later ones stay in the argument list. A bare
                // "w=" gives exit code 4.
                if (arg.StartsWith("w=", StringComparison.OrdinalIgnoreCase))
                {
                    if (arg.Length > 2)
                    {
                        return i;
                    }
                    else
                    {
                        return -2;
                    }
                }
            }

            return -1;
        }

        private static string[] CopyArrayRemoveAtPosition(string[] source, int pos)
        {
            string[] destination = new string[source.Length - 1];

            // For 4 items with pos 1, this copies item 0, and the next copy moves items 2..3 into
            // slots 1..2. For pos 0 it copies items 1..3. For the last pos only the first pos
            // items are copied.
            Array.Copy(source, (pos == 0) ? 1 : 0, destination, 0, (pos == 0) ? source.Length - 1 : pos);

            if (pos != 0 && pos != source.Length - 1)
            {
                Array.Copy(source, pos + 1, destination, pos, source.Length - (pos + 1));
            }

            return destination;
        }

        private ShutdownMain()
        {
        }

    }//Class
}//Namespace
