/*
 * Tests the Utilities helpers: JSON and XML file serialization round trips, the local log file and
 * the flattening of nested exception messages. Each test gets its own temporary folder, deleted in
 * Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SOLMEREN.Modules.Configuration.Tests
{
    public class UtilitiesTests : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void JsonWritesEnumsByNameAndReadsThemBack()
        {
            var file = Path.Combine(_folder, "types.json");
            // Enums must appear in the file as their names and read back as the same values.
            Tuple.Create(EnvironmentType.Dev, CredentialType.WebService).SerializeJson(file);

            var text = File.ReadAllText(file);
            Assert.Contains("\"Dev\"", text);
            Assert.Contains("\"WebService\"", text);
            var read = Utilities.DeserializeJson<Tuple<EnvironmentType, CredentialType>>(file);
            Assert.Equal(EnvironmentType.Dev, read.Item1);
            Assert.Equal(CredentialType.WebService, read.Item2);
        }

        [Fact]
        public void XmlOverwritesTheFileAndReadsTheTreeBack()
        {
            var file = Path.Combine(_folder, "version.xml");
            var version = EmvConfigManager.GetDefaultVersionValues();
            version.SerializeXml<VersionConfig>(file);
            // A smaller tree written over a larger one must not leave the old tail behind.
            var small = new VersionConfig { Name = "small", Version = "1" };
            small.SerializeXml<VersionConfig>(file);
            Assert.True(VersionConfig.NameVersionVerifoneVersionComparer.Equals(small, Utilities.DeserializeXml<VersionConfig>(file)));

            version.SerializeXml<VersionConfig>(file);
            // The full default tree must round-trip down to every module parameter's key and
            // value.
            var read = Utilities.DeserializeXml<VersionConfig>(file);
            Assert.True(VersionConfig.NameVersionVerifoneVersionComparer.Equals(version, read));
            Assert.Equal(version.Domains.SelectMany(d => d.Modules).SelectMany(m => m.ModuleParameters),
                read.Domains.SelectMany(d => d.Modules).SelectMany(m => m.ModuleParameters), ModuleParameter.KeyValueComparer);
        }

        [Fact]
        public void LogLocalAppendsATimestampedLine()
        {
            // Under MONO_IOMAP=all the log opens below the working folder, but Mono's
            // Directory.Exists and CreateDirectory take the backslashes literally, so make the folder here.
            var logFolder = Directory.CreateDirectory("C:/Program Files/SOLMEREN Financial/SOLMEREN Logs/Updater").FullName;
            var marker = Guid.NewGuid().ToString();

            // LogLocal appends a line to ModConfig.txt in that folder, so the test reads the
            // file's last line.
            Utilities.LogLocal(marker);

            var line = File.ReadAllLines(Path.Combine(logFolder, "ModConfig.txt")).Last();
            Assert.EndsWith("  " + marker, line);
            // The line is a timestamp, two spaces, then the message; DateTime.Parse throws on
            // anything else before the message, which fails the test.
            DateTime.Parse(line.Substring(0, line.Length - marker.Length - 2));
        }

        [Fact]
        public void ExceptionMessagesIncludeEveryInnerMessage()
        {
            var ex = new Exception("outer", new InvalidOperationException("middle", new ArgumentException("inner")));

            // Each message is followed by a newline, "Inner Exception " and another newline before
            // the next inner message, outermost first; StartsWith lets more text follow.
            var message = ex.GetAllExceptionMessages();

            Assert.StartsWith("outer\nInner Exception \nmiddle\nInner Exception \ninner", message);
        }
    }
}
