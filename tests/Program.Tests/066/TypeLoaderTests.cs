/*
 * Checks the type loader, which scans the assemblies in a folder for classes carrying a given
 * attribute and reports each one through the AttributeFound event. It also checks which arguments,
 * and which missing handler, make the loader throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TelveTro.Common.Reflection;
using Xunit;

namespace Program.Tests.P066
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarkerAttribute : Attribute { }

    [Marker]
    public class MarkedClass { }

    public class TypeLoaderTests
    {
        /// <summary>
        /// The folder holding the test assembly, which is where the loader searches.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(TypeLoaderTests).Assembly.Location);

        [Fact]
        public void FindsTheTypesThatCarryTheAttributeInTheListedAssemblies()
        {
            var loader = new TypeLoader(typeof(MarkerAttribute), Folder, false, false, false);
            // Limits the search to the test assembly, so MarkedClass is the only type expected.
            loader.AssembliesToSearch = new List<string> { "PROGRAM.TESTS.DLL" };
            var found = new List<Type>();
            loader.AttributeFound += (s, e) => found.Add(e.ClassType);
            loader.LoadTypes();
            Assert.Equal(new[] { typeof(MarkedClass) }, found);
        }

        [Fact]
        public void OnlyTelveTroFilesAreSearchedWhenAskedAndAHandlerIsRequired()
        {
            var loader = new TypeLoader(typeof(MarkerAttribute), Folder, false, true, false);
            // LoadTypes refuses to run until an AttributeFound handler is attached.
            Assert.Throws<InvalidOperationException>(() => loader.LoadTypes());
            var found = new List<Type>();
            loader.AttributeFound += (s, e) => found.Add(e.ClassType);
            loader.LoadTypes();
            // With the fourth argument set, the folder yields no marked types, even though the
            // test assembly in it holds one.
            Assert.Empty(found);
            // The type searched for must be an attribute, and at least one folder is required.
            Assert.Throws<InvalidOperationException>(() => new TypeLoader(typeof(string), Folder, false, false, false));
            Assert.Throws<InvalidOperationException>(() => new TypeLoader(typeof(MarkerAttribute), new string[0], false, false, false));
        }
    }
}
