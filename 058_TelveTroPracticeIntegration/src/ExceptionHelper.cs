/*
 * Argument guards that throw ArgumentException, naming the offending parameter, when a file or
 * type name is null or empty; ProvidesContext is a JetBrains code-analysis annotation with no
 * run-time effect.
 */
using JetBrains.Annotations;
using System;

namespace TelveTro.Practice.Integration
{
    internal static class ExceptionHelper
    {
        public static void ThrowIfFileInvalid([ProvidesContext] string file)
        {
            if (string.IsNullOrEmpty(file)) 
            {
                throw new ArgumentException("The file name cannot be null or empty.", nameof(file));
            }
        }

        public static void ThrowIfTypeInvalid([ProvidesContext] string type)
        {
            if (string.IsNullOrEmpty(type)) 
            {
                throw new ArgumentException("The type name cannot be null or empty.", nameof(type));
            }
        }
    }
}
