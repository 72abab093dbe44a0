/*
 * Pins down, for each static equality comparer of the configuration types, which fields decide
 * equality and which are ignored, and that objects judged equal also hash alike. Most tests build
 * two objects that differ only in ignored fields and assert equality, then change one compared
 * field and assert inequality.
 */
using System;
using Xunit;

namespace SOLMEREN.Modules.Configuration.Tests
{
    public class ComparerTests
    {
        [Fact]
        public void AttendedInstallMatchesOnAllThreeFields()
        {
            var comparer = AttendedInstall.AttendedInstallComparer;
            var a = new AttendedInstall { Version = "1", InstallDate = new DateTime(2026, 1, 1), ScriptFilename = "a.ps1" };
            var b = new AttendedInstall { Version = "1", InstallDate = new DateTime(2026, 1, 1), ScriptFilename = "a.ps1" };

            Assert.True(comparer.Equals(a, b));
            Assert.Equal(comparer.GetHashCode(a), comparer.GetHashCode(b));
            // A null date differs from a set one, but two null dates match.
            b.InstallDate = null;
            Assert.False(comparer.Equals(a, b));
            a.InstallDate = null;
            Assert.True(comparer.Equals(a, b));
            b.ScriptFilename = "";
            Assert.False(comparer.Equals(a, b));
            // A null second argument yields false rather than an exception.
            Assert.False(comparer.Equals(a, null));
        }

        [Fact]
        public void ClubConfigMatchesOnClubIdOnly()
        {
            var comparer = ClubConfig.ClubIdComparer;

            Assert.True(comparer.Equals(new ClubConfig { ClubId = "7" }, new ClubConfig { ClubId = "7" }));
            Assert.True(comparer.Equals(new ClubConfig(), new ClubConfig()));
            // A ClubConfig with no ClubId set does not match one whose ClubId is the empty string,
            // so unset and empty are kept apart.
            Assert.False(comparer.Equals(new ClubConfig(), new ClubConfig { ClubId = "" }));
        }

        [Fact]
        public void DomainConfigLeavesModulesOutAndComparesVersionByReference()
        {
            var comparer = DomainConfig.DomainConfigComparer;
            var version = new VersionConfig { Name = "v" };
            var a = new DomainConfig { DomainName = "d", DirectoryBase = "app", LoadOrder = 3, Version = version };
            var b = new DomainConfig { DomainName = "d", DirectoryBase = "app", LoadOrder = 3, Version = version };
            // Only b gets a module, yet the pair still matches, so the Modules list is not
            // compared.
            b.Modules.Add(new ModuleConfig { Name = "m" });

            Assert.True(comparer.Equals(a, b));
            Assert.Equal(comparer.GetHashCode(a), comparer.GetHashCode(b));
            // This VersionConfig has the same Name as the shared one and sets nothing else, so the
            // mismatch shows Version is compared as a reference, not by value.
            b.Version = new VersionConfig { Name = "v" };
            Assert.False(comparer.Equals(a, b));
        }

        [Fact]
        public void ModuleConfigLeavesHashEnabledInstalledParametersAndDomainOut()
        {
            var comparer = ModuleConfig.ModuleConfigComparer;
            var a = new ModuleConfig { Name = "m", Version = "1", FileName = "m.dll", LoadOrder = 2, Hash = "x", Enabled = true, Installed = DateTime.Now };
            // Hash, Enabled, Installed, Domain and ModuleParameters all differ between a and b;
            // AutoLoad, set below, is the field shown to count.
            var b = new ModuleConfig { Name = "m", Version = "1", FileName = "m.dll", LoadOrder = 2, Hash = "y", Domain = new DomainConfig() };
            b.ModuleParameters.Add(new ModuleParameter("k", "v"));

            Assert.True(comparer.Equals(a, b));
            Assert.Equal(comparer.GetHashCode(a), comparer.GetHashCode(b));
            b.AutoLoad = true;
            Assert.False(comparer.Equals(a, b));
        }

        [Fact]
        public void ModuleParameterLeavesTheModuleOut()
        {
            var comparer = ModuleParameter.KeyValueComparer;
            var a = new ModuleParameter("Port", "8546") { Module = new ModuleConfig { Name = "a" } };
            var b = new ModuleParameter("Port", "8546") { Module = new ModuleConfig { Name = "b" } };

            Assert.True(comparer.Equals(a, b));
            Assert.Equal(comparer.GetHashCode(a), comparer.GetHashCode(b));
            // A null value does not match "8546", and a parameter with neither key nor value
            // hashes to 0.
            Assert.False(comparer.Equals(a, new ModuleParameter("Port", null)));
            Assert.Equal(0, comparer.GetHashCode(new ModuleParameter()));
        }

        [Fact]
        public void VersionConfigMatchesOnNameVersionAndVerifoneVersion()
        {
            var comparer = VersionConfig.NameVersionVerifoneVersionComparer;
            var a = new VersionConfig { Name = "EMV", Version = "1", VerifoneVersion = "2", IsUpdateInstalling = true };
            var b = new VersionConfig { Name = "EMV", Version = "1", VerifoneVersion = "2" };
            // IsUpdateInstalling and Domains differ between a and b, and neither affects the
            // result.
            b.Domains.Add(new DomainConfig());

            Assert.True(comparer.Equals(a, b));
            Assert.Equal(comparer.GetHashCode(a), comparer.GetHashCode(b));
            b.VerifoneVersion = "3";
            Assert.False(comparer.Equals(a, b));
        }
    }
}
