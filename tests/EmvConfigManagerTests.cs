/*
 * Drives the static EmvConfigManager through its file path. Setting ConfigFile loads that file, or
 * creates it and its folders with the default tree, and Save writes the current objects back. The
 * manager's state is static and shared, so parallel runs are turned off for the assembly and
 * Dispose points the manager back at its default path after each test.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SOLMEREN.Modules.Configuration.Tests
{
    public class EmvConfigManagerTests : IDisposable
    {
        // Read before any test changes it, so it is the manager's default path.
        private static readonly string DefaultFile = EmvConfigManager.ConfigFile;
        /// <summary>
        /// The folder is only named here, not created; the manager creates it when a test sets a
        /// file inside it, so Dispose checks before deleting.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            EmvConfigManager.ConfigFile = DefaultFile;
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Checks the tree a new file starts with: three domains in load order, their modules, the
        /// app module's three parameters, and a club id that is empty rather than null.
        /// </summary>
        private static void AssertDefaultTree(VersionConfig version, ClubConfig club)
        {
            var domains = version.Domains.OrderBy(d => d.LoadOrder).ToList();
            Assert.Equal(new[] { "config", "bridge", "app" }, domains.Select(d => d.DirectoryBase));
            Assert.Equal(new[] { 1, 2, 3 }, domains.Select(d => d.LoadOrder));
            Assert.Equal(new[] { "config" }, domains[0].Modules.Select(m => m.Name));
            Assert.Equal(new[] { "SynchronousSocket", "WebSocket" }, domains[1].Modules.Select(m => m.Name));
            var verifone = domains[2].Modules.Single();
            Assert.Equal("VerifoneMX", verifone.Name);
            Assert.Equal(new[] { "Comm Port", "Registration Server", "Authorization Server" }, verifone.ModuleParameters.Select(p => p.Key));
            Assert.Equal("", club.ClubId);
        }

        [Fact]
        public void FirstUseCreatesTheDefaultsAtTheDefaultPath()
        {
            AssertDefaultTree(EmvConfigManager.VersionConfig, EmvConfigManager.ClubConfig);
            Assert.Empty(EmvConfigManager.AttendedInstalls);

            // Reading the default file directly shows the defaults were written to disk, not only
            // held in memory.
            var saved = Utilities.DeserializeJson<EmvConfig>(DefaultFile);
            AssertDefaultTree(saved.Version, saved.Club);
        }

        [Fact]
        public void AnotherFileIsCreatedWithItsFoldersOrLoadedWhenEmpty()
        {
            var file = Path.Combine(_folder, "Config", "EmvConfig.cfg");

            EmvConfigManager.ConfigFile = file;
            Assert.True(File.Exists(file));
            AssertDefaultTree(EmvConfigManager.VersionConfig, EmvConfigManager.ClubConfig);

            // An empty file is loaded rather than replaced: version and club come back null, while
            // AttendedInstalls is still an empty collection.
            File.WriteAllText(file, "");
            EmvConfigManager.ConfigFile = file;
            Assert.Null(EmvConfigManager.VersionConfig);
            Assert.Null(EmvConfigManager.ClubConfig);
            Assert.Empty(EmvConfigManager.AttendedInstalls);
        }

        [Fact]
        public void SaveWritesChangesThatTheNextLoadReads()
        {
            var file = Path.Combine(_folder, "EmvConfig.cfg");
            var install = new AttendedInstall { Version = "2.1", InstallDate = new DateTime(2026, 3, 4), ScriptFilename = "update.ps1" };
            EmvConfigManager.ConfigFile = file;
            EmvConfigManager.VersionConfig.Version = "2.1";
            EmvConfigManager.ClubConfig.ClubId = "4711";
            EmvConfigManager.AttendedInstalls.Add(install);

            EmvConfigManager.Save();
            Assert.Contains("\"$id\"", File.ReadAllText(file));
            // Setting the same path again reloads from disk, so the asserts below see what Save
            // wrote.
            EmvConfigManager.ConfigFile = file;

            Assert.Equal("2.1", EmvConfigManager.VersionConfig.Version);
            Assert.Equal("4711", EmvConfigManager.ClubConfig.ClubId);
            // The reloaded install is a new object, so it is matched with the comparer on its
            // three fields.
            Assert.Equal(install, EmvConfigManager.AttendedInstalls.Single(), AttendedInstall.AttendedInstallComparer);

            EmvConfigManager.ClubConfig = new ClubConfig { ClubId = "815" };
            EmvConfigManager.Save();
            EmvConfigManager.ConfigFile = file;
            Assert.Equal("815", EmvConfigManager.ClubConfig.ClubId);
        }
    }
}
