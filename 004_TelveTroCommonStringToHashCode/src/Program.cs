/*
 * Hashes the first command-line argument and returns that hash as the process exit code, otherwise
 * zero.
 */
using System;
namespace TelveTro.Common.StringToHashCode
{
    public class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                return 0;
            }

            int hashCode = args[0].GetHashCode();

            return hashCode;
        }
    }
}
