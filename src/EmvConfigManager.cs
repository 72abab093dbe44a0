/*
 * Keeps the configuration in public static fields and syncs them with one JSON file. The static
 * constructor calls Reload on first use. Reload reads the file if it is there; otherwise it fills
 * the fields with built defaults and calls Save, so the file exists afterwards. Callers edit the
 * fields and then call Save to persist them.
 */
using System.Collections.Generic;
using System.IO;

namespace SOLMEREN.Modules.Configuration
{
    public static class EmvConfigManager
    {
        private static string _configFile = @"C:\Program Files\SOLMEREN Financial\Config\EmvConfig.cfg";
        public static string ConfigFile
        {
            get { return _configFile; }
            // Assigning a path reloads at once, so the fields take that file's contents, or
            // defaults that are then written to the new path.
            set { _configFile = value; Reload(); }
        }
        public static VersionConfig VersionConfig;
        public static ClubConfig ClubConfig;
        public static List<AttendedInstall> AttendedInstalls = new List<AttendedInstall>();
        private static EmvConfig _serializedConfig;
        static EmvConfigManager()
        {
            Reload();
        }
        public static void Reload()
        {
            if (File.Exists(ConfigFile))
            {
                // A file holding JSON null yields null here, leaving VersionConfig and ClubConfig
                // null, while AttendedInstalls falls back to an empty list. Malformed JSON throws,
                // and from the static constructor that surfaces as TypeInitializationException.
                _serializedConfig = Utilities.DeserializeJson<EmvConfig>(ConfigFile);
                VersionConfig = _serializedConfig?.Version;
                ClubConfig = _serializedConfig?.Club;
                // The field references are replaced, not updated, so code that kept the earlier
                // list or configs still holds the old instances.
                AttendedInstalls = _serializedConfig?.AttendedInstalls ?? new List<AttendedInstall>();
            }
            else
            {
                VersionConfig = GetDefaultVersionValues();
                ClubConfig = GetDefaultClubValues();
                AttendedInstalls = GetAttendedInstalls();
                // Writing the defaults at once means the next Reload takes the file branch.
                Save();
            }
        }

        public static void Save()
        {
            var directory = Path.GetDirectoryName(ConfigFile);
            if (directory != null && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            // Writes the objects the static fields point to now, also after a caller replaced one.
            _serializedConfig = new EmvConfig() { Club = ClubConfig, Version = VersionConfig, AttendedInstalls = AttendedInstalls };
            _serializedConfig.SerializeJson(ConfigFile);
        }

        /// <summary>
        /// Builds a new default tree on each call. It has three domains: app with a terminal
        /// interface module, bridge with two socket modules, and config with one module that is not
        /// auto-loaded in a domain that is not auto-started. Installed takes the current time on
        /// each call, which the ModuleConfig comparer ignores.
        /// </summary>
        public static VersionConfig GetDefaultVersionValues()
        {
            var vmx = new ModuleConfig()
            {
                Name = "VerifoneMX",
                Description = "Interface for Verifone MX series terminals.",
                FileName = "VMX.dll",
                Enabled = true,
                Version = "0.0",
                Installed = System.DateTime.Now,
                AutoLoad = true,
                LoadOrder = 4
            };
            // Parameters go into the list that ModuleConfig creates for itself.
            vmx.ModuleParameters.Add(new ModuleParameter("Comm Port", "auto"));
            vmx.ModuleParameters.Add(new ModuleParameter("Registration Server", "https://prod02.paymentgateway.example"));
            vmx.ModuleParameters.Add(new ModuleParameter("Authorization Server", "https://prod02.paymentgateway.example/hs-proxy"));
            var sslink = new ModuleConfig()
            {
                Name = "SynchronousSocket",
                Description = "Synchronous socket bridge connector from DataTrak to this service.",
                FileName = "AxSocketLink.dll",
                Enabled = true,
                Version = "1.0.0",
                Installed = System.DateTime.Now,
                AutoLoad = true,
                LoadOrder = 3
            };
            sslink.ModuleParameters.Add(new ModuleParameter("Port","8546"));
            var wslink = new ModuleConfig()
            {
                Name = "WebSocket",
                Description = "WebSocket bridge connector from DataTrak to this service.",
                FileName = "WebSocketLink.dll",
                Enabled = true,
                Version = "1.0.0",
                Installed = System.DateTime.Now,
                AutoLoad = true,
                LoadOrder = 2
            };
            wslink.ModuleParameters.Add(new ModuleParameter("Port","8646"));
            var dbControl = new ModuleConfig()
            {
                Name = "config",
                Description = "DB Configuration manager",
                FileName = "ConfigurationControl.dll",
                AutoLoad = false,
                Enabled = true,
                Version = "1.1.0",
                Installed = System.DateTime.Now,
                LoadOrder = 0
            };
            // Domain load orders run 3, 2, 1 for app, bridge and config, separate from the module
            // load orders 4, 3, 2 and 0 set above.
            var appDomain = new DomainConfig()
            {
                DirectoryBase = "app",
                DomainName = "EMVappDomain",
                AutoStart = true,
                LoadOrder = 3,
            };
            appDomain.Modules.Add(vmx);
            var bridgeDomain = new DomainConfig()
            {
                DirectoryBase = "bridge",
                DomainName = "EMVbridgeDomain",
                AutoStart = true,
                LoadOrder = 2,
            };
            bridgeDomain.Modules.Add(sslink);
            bridgeDomain.Modules.Add(wslink);
            var configDomain = new DomainConfig()
            {
                DirectoryBase = "config",
                DomainName = "EMVconfigDomain",
                AutoStart = false,
                LoadOrder = 1,
            };
            configDomain.Modules.Add(dbControl);
            // Domains = { ... } calls Add on the list VersionConfig already creates; it does not
            // assign a new list.
            var defaultSettings = new VersionConfig()
            {
                Version = "0.0",
                VerifoneVersion = "0.0",
                Name = "EMV Service",
                Domains =
                {
                    appDomain,
                    bridgeDomain,
                    configDomain
                }
            };
            return defaultSettings;
        }

        public static ClubConfig GetDefaultClubValues()
        {
            return new ClubConfig()
            {
                ClubId = ""
            };
        }

        /// <summary>
        /// Returns a new empty list each time, so no caller shares it with an earlier result.
        /// </summary>
        public static List<AttendedInstall> GetAttendedInstalls()
        {
            return new List<AttendedInstall>();
        }
    }
}
