// Stand-in for the maker's DigiPlatform application services (not shipped with this program).
// The licence is never activated here: Status always answers Unregistered.
using System;
using System.IO;
using System.Reflection;

namespace DigiPlatform {
    public enum Status {
        Unregistered,
        Activated
    }

    public static class DigiApp {
        /// <summary>
        /// The program's folder under My Documents, created where it is missing.
        /// </summary>
        public static DirectoryInfo MyDocumentsDirectory { get; } = Directory.CreateDirectory(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create),
            (Assembly.GetEntryAssembly() ?? typeof(DigiApp).Assembly).GetName().Name
        ));

        /// <summary>
        /// No licence server answers this stand-in, so no licence is ever activated.
        /// </summary>
        public static Status Status => Status.Unregistered;
    }
}
