/*
 * Loads an assembly by name and calls its entry point, passing the arguments only when Main
 * declares a parameter.
 */
using System;
using System.Reflection;

namespace Program.Tests
{
    /// <summary>Runs a command-line part's own Main, as the program loader would.</summary>
    internal static class EntryPoint
    {
        public static object Run(string assemblyName, params string[] args)
        {
            MethodInfo main = Assembly.Load(assemblyName).EntryPoint;
            try
            {
                return main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception so callers see Main's own exception rather than the
                // reflection wrapper.
                throw e.InnerException;
            }
        }
    }
}
