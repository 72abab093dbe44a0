/*
 * Tests HwServiceConfiguration against XML files in a fresh temporary folder. The constructor sets
 * the registry values the class reads: DataTrakHS for the folder, HSConfigurationFile for the file
 * name and HSVersion for the reported version. Each new HwServiceConfiguration reads the file
 * these name. The tests cover reading host items and plug-ins, editing and saving, and the
 * registry helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace SOLMEREN.Modules.Configuration.Tests
{
    public class HwServiceConfigurationTests : IDisposable
    {
        /// <summary>
        /// Three host items and two plug-ins; the second plug-in is disabled, spells its flag
        /// "False" rather than "true", and has no config items.
        /// </summary>
        private const string ConfigXml =
            "<Configuration><HostConfiguration>" +
            "<Item><Key>Club Number</Key><Value>1234</Value></Item>" +
            "<Item><Key>Socket Port</Key><Value>8546</Value></Item>" +
            "<Item><Key>WebSocket Port</Key><Value>8646</Value></Item>" +
            "</HostConfiguration><PlugIns>" +
            "<PlugIn><Name>VerifoneMX</Name><Description>MX</Description><Version>1.0</Version><Enabled>true</Enabled>" +
            "<ConfigItems><Item><Key>Comm Port</Key><Value>auto</Value></Item></ConfigItems></PlugIn>" +
            "<PlugIn><Name>VerifoneMX800</Name><Description>MX800</Description><Version>1.1</Version><Enabled>False</Enabled>" +
            "<ConfigItems /></PlugIn>" +
            "</PlugIns></Configuration>";

        /// <summary>
        /// Created at once so the registry names an existing folder; Dispose removes it with its
        /// contents.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public HwServiceConfigurationTests()
        {
            Utilities.PutRegistryValue("DataTrakHS", _folder);
            // With a blank name the class falls back to HardwareServiceConfig.xml, the file the
            // first test writes.
            Utilities.PutRegistryValue("HSConfigurationFile", " ");
            Utilities.PutRegistryValue("HSVersion", "3.2.1");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ReadsTheFileThatTheRegistryNames()
        {
            // A missing file shows up as ConfigurationFileExists being false, not as an exception.
            Assert.False(new HwServiceConfiguration().ConfigurationFileExists);
            File.WriteAllText(Path.Combine(_folder, "HardwareServiceConfig.xml"), ConfigXml);

            var config = new HwServiceConfiguration();

            Assert.True(config.ConfigurationFileExists);
            Assert.Equal("1234", config.ClubNumber);
            Assert.Equal("8546", config.SocketPort);
            Assert.Equal("8646", config.WebSocketPort);
            Assert.Equal("3.2.1", config.HwSrvVersion);
            Assert.Equal(3, config.HostConfig.Count);
            // VerifoneMX is enabled, but VerifoneMX800 comes second and decides.
            Assert.False(config.VerifoneEnabled);

            var other = Path.Combine(_folder, "other.xml");
            // Reading a second file replaces HostConfig instead of merging: the removed port turns
            // null and the count drops from three to two.
            File.WriteAllText(other, ConfigXml.Replace("<Item><Key>WebSocket Port</Key><Value>8646</Value></Item>", ""));
            config.ReadConfigFile(other);
            Assert.Null(config.WebSocketPort);
            Assert.Equal(2, config.HostConfig.Count);
        }

        [Fact]
        public void EditsAreSavedAndReadBack()
        {
            Utilities.PutRegistryValue("HSConfigurationFile", "custom.xml");
            File.WriteAllText(Path.Combine(_folder, "custom.xml"), ConfigXml);
            var config = new HwServiceConfiguration();

            // Both edits report false for an absent name and true when the plug-in was found.
            Assert.False(config.DeleteModule("Unknown"));
            Assert.False(config.DisableModule("Unknown"));
            Assert.True(config.DeleteModule("VerifoneMX800"));
            config.HostConfig["Club Number"] = "5678";
            config.SaveConfigFile();

            config = new HwServiceConfiguration();
            Assert.Equal("5678", config.ClubNumber);
            // With the disabled second plug-in deleted, the enabled one now decides the flag.
            Assert.True(config.VerifoneEnabled);

            Assert.True(config.DisableModule("VerifoneMX"));
            var first = Path.Combine(_folder, "first.xml");
            var second = Path.Combine(_folder, "second.xml");
            config.SaveConfigFile(first);
            config.ReadConfigFile(first);
            config.SaveConfigFile(second);

            // Saving, reading and saving again must give identical text, so writing and reading
            // keep every value.
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
            var plugIn = XDocument.Load(second).Descendants("PlugIn").Single();
            // Disabling writes the flag as "False", and the plug-in's config items survive the
            // edit.
            Assert.Equal("False", plugIn.Element("Enabled").Value);
            Assert.Equal("auto", plugIn.Element("ConfigItems").Element("Item").Element("Value").Value);
        }

        [Fact]
        public void RegistryValuesArePutAndRead()
        {
            Utilities.PutRegistryValue("TestValue", "on");

            Assert.Equal("on", Utilities.GetRegistryValue("TestValue"));
            Assert.Equal("on", HwServiceConfiguration.RegistryValue("TestValue"));
            // An absent value reads as null; ApplicationDirectory returns the DataTrakHS value set
            // in the constructor.
            Assert.Null(HwServiceConfiguration.RegistryValue("AbsentValue"));
            Assert.Equal(_folder, HwServiceConfiguration.ApplicationDirectory);
        }
    }
}
