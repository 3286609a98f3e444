using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EQL.Tests {
    /// <summary>
    /// The settings live under My Documents, which is HOME here: a fresh one for each run, set
    /// before any settings class loads.
    /// </summary>
    static class TestHome {
        [ModuleInitializer]
        internal static void Initialize() =>
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("eql-home-").FullName);
    }
}
