/*
 * Loads and saves an XML file holding the hardware service's host settings and plugin list, and
 * finds that file's folder and name through registry values under the HKLM company key. The
 * constructor reads the file if it exists, filling HostConfig (a key/value dictionary) and the
 * private ModuleList, then derives ClubNumber and VerifoneEnabled from them. Callers can then
 * change the in-memory settings with DeleteModule, DisableModule or HostConfig. SaveConfigFile
 * rebuilds the whole document from that state and overwrites the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;


namespace SOLMEREN.Modules.Configuration
{
    public class HwServiceConfiguration
    {
        #region global_variables

        private readonly string _clubNumber = "";
        private XDocument _xdoc;

        #endregion

        public HwServiceConfiguration()
        {
            HostConfig = new Dictionary<string, string>();
            ModuleList = new List<HwModuleConfig>();
            HwSrvVersion = RegistryValue("HSVersion");

            if (File.Exists(ConfigFileFullPath()))
            {
                ReadConfigFile();

                foreach (var key in HostConfig.Keys)
                {
                    // _clubNumber is readonly, so it can only be set here in the constructor.
                    // Editing HostConfig later does not change ClubNumber.
                    if (key == "Club Number") HostConfig.TryGetValue(key, out _clubNumber);
                }

                // The MX800 check runs second, so if both modules are listed, the MX800 Enabled
                // value decides the flag. The ToUpper comparison accepts "true", "True" or "TRUE".
                if (ModuleList.Any(m => m.ModuleName == "VerifoneMX"))
                    VerifoneEnabled = ModuleList.First(m => m.ModuleName == "VerifoneMX")?.Enabled.ToUpper() == "TRUE";

                if (ModuleList.Any(m => m.ModuleName == "VerifoneMX800"))
                    VerifoneEnabled = ModuleList.First(m => m.ModuleName == "VerifoneMX800")?.Enabled.ToUpper() == "TRUE";
            }
        }

        private string ConfigFileFullPath()
        {
            return Path.Combine(ApplicationDirectory, ConfigurationFileName);
        }

        public static string ApplicationDirectory 
        {
            get
            {
                // A null or empty registry value falls back to the default folder. The file-name
                // property below also treats whitespace as missing.
                var appDir = RegistryValue("DataTrakHS");
                if (String.IsNullOrEmpty(appDir)) appDir = DefaultApplicationDirectory;

                return appDir;
            }
        }

        public const string DefaultApplicationDirectory = "C:\\Program Files\\SOLMEREN Financial\\HardwareServiceRelease2";

        public static string ConfigurationFileName
        {
            get { 
                var configFN = RegistryValue("HSConfigurationFile");
                if(string.IsNullOrWhiteSpace(configFN)) configFN = DefaultConfigurationFile;
 
                return configFN;
            }

        }
        
        private const string DefaultConfigurationFile = "HardwareServiceConfig.xml";

        public bool VerifoneEnabled { get; private set; }

        public string ClubNumber => _clubNumber;

        public string HwSrvVersion { get; private set; }

        public string WebSocketPort
        {
            get
            {
                var port = "";
                // When the key is absent, TryGetValue sets port to null, so this returns null, not
                // the empty string it started with. SocketPort behaves the same way.
                HostConfig.TryGetValue("WebSocket Port", out port);
                return port;
            }
        }

        public string SocketPort
        {
            get
            {
                var port = "";
                HostConfig.TryGetValue("Socket Port", out port);
                return port;
            }
        }

        public bool ConfigurationFileExists
        {
            get
            {
                return File.Exists(ConfigFileFullPath());
            }
        }

        public Dictionary<string, string> HostConfig { get; set; }
        private List<HwModuleConfig> ModuleList { get; }

        public bool DeleteModule(string targetName)
        {
            var deleted = false;

            // Only the first module with this exact, case-sensitive name is removed. The break is
            // needed because the next step of a foreach over a List that has been changed would
            // throw.
            foreach (var module in ModuleList)
            {
                if (module.ModuleName.Equals(targetName))
                {
                    ModuleList.Remove(module);
                    deleted = true;
                    break;
                }
            }

            return deleted;
        }

        /// <summary>
        /// Changes only the in-memory Enabled string. SaveConfigFile must run for the change to
        /// reach the file.
        /// </summary>
        public bool DisableModule(string targetName)
        {
            var disabled = false;

            foreach (var module in ModuleList)
            {
                if (module.ModuleName.Equals(targetName))
                {
                    module.Enabled = "False";
                    disabled = true;
                    break;
                }
            }

            return disabled;
        }

        public void ReadConfigFile(string filename)
        {
            _xdoc = XDocument.Load(filename);

            // A new dictionary replaces the old one, so any reference a caller kept to the
            // previous HostConfig no longer reflects the loaded settings.
            HostConfig = new Dictionary<string, string>();
            ModuleList.Clear();

            // Loop through the items of the host configuration
            //   <Item>
            foreach (var item in _xdoc.Descendants("HostConfiguration").First().Descendants("Item"))
            {
                // The element right after Key must be the Value element. A comment or text node
                // between them makes this cast throw. A repeated key makes Dictionary.Add throw.
                var key = item.Descendants("Key").First();
                var value = (XElement)key.NextNode;
                HostConfig.Add(key.Value, value.Value);
            }

            // Loop through list of plugins
            foreach (var module in _xdoc.Descendants("PlugIn"))
            {
                var hwmodule = new HwModuleConfig();

                var el = from mn in module.Descendants("Name") select mn.Value;
                // Single throws unless the plugin has exactly one Name element anywhere beneath
                // it. The same holds for Description, Enabled and Version.
                hwmodule.ModuleName = el.Single();

                el = from mn in module.Descendants("Description") select mn.Value;
                hwmodule.ModuleDescription = el.Single();

                el = from mn in module.Descendants("Enabled") select mn.Value;
                hwmodule.Enabled = el.Single();

                el = from mn in module.Descendants("Version") select mn.Value;
                hwmodule.Version = el.Single();
                
                // Items subelement
                //   <Item>
                foreach (var item in module.Descendants("Item"))
                {
                    var key = item.Descendants("Key").First();
                    var value = (XElement)key.NextNode;

                    hwmodule.ItemsList.Add(key.Value, value.Value);
                }

                ModuleList.Add(hwmodule);
            }
        }

        public void ReadConfigFile()
        {
            ReadConfigFile(ConfigFileFullPath());
        }

        public void SaveConfigFile()
        {
            SaveConfigFile(ConfigFileFullPath());
        }

        public void SaveConfigFile(string filename)
        {
            // The document is rebuilt only from HostConfig and ModuleList. Comments or elements in
            // the old file that these collections do not hold are dropped on save. Value is
            // written straight after Key, which is the layout ReadConfigFile's NextNode step
            // expects. Plugin child order does not affect reading, because the reader finds each
            // child by name.
            _xdoc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("SOLMEREN Financial"),
                new XComment("Hardware Service Configuration"),
                new XElement("Configuration",

                    // Host Configuration
                    new XElement("HostConfiguration",
                        new XComment("Configuration of plugin host controller."),
                        HostConfig.Select(
                            configitem => new XElement("Item",
                                new XElement("Key", configitem.Key),
                                new XElement("Value", configitem.Value)))
                    ),

                    // Plugins and configurations
                    new XElement("PlugIns",
                        ModuleList.Select(
                            module => new XElement("PlugIn",
                                new XComment("Configuration for " + module.ModuleName + " plugin."),
                                new XElement("Name", module.ModuleName),
                                new XElement("Description", module.ModuleDescription),
                                new XElement("Version", module.Version),
                                new XElement("Enabled", module.Enabled),
                                new XElement("ConfigItems",
                                    module.ItemsList.Select(
                                        item => new XElement("Item",
                                            new XElement("Key", item.Key),
                                            new XElement("Value", item.Value))))))))
            );


            _xdoc.Save(filename);
        }

        public static string RegistryValue(string name)
        {
            var val = "";

            // The 64-bit registry view is requested explicitly, so a 32-bit process reads the same
            // key as a 64-bit one.
            var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var subKey = localKey.OpenSubKey("SOFTWARE\\SOLMEREN Financial");

            try
            {
                if (subKey != null)
                {
                    // If the subkey exists but the named value does not, GetValue returns null and
                    // this method returns null. If the subkey is missing, it returns the empty
                    // string. The callers above treat both results as "not set". A value that is
                    // not a string makes the cast throw.
                    val = (string)subKey.GetValue(name);
                }
            }
            finally
            {
                subKey?.Close();
            }

            return val;
        }

    }

}
