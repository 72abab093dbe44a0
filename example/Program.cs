/*
 * Takes a folder as its first argument and records it under the registry value DataTrakHS. It then
 * opens that folder's EmvConfig.cfg and prints each domain's modules in load order. Next it reads
 * the hardware service settings, copies their club number into the EMV club settings and saves
 * them. A second argument names a plug-in to disable. The registry value is written first because
 * HwServiceConfiguration takes its folder from it.
 */
using System;
using System.IO;
using System.Linq;

namespace SOLMEREN.Modules.Configuration.Example
{
    /// <summary>
    /// Usage: Example FOLDER [PLUGIN]. Reads EmvConfig.cfg and the hardware service's XML file in
    /// FOLDER, copies the club number into the EMV settings and can disable one plug-in.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // A relative folder is resolved against the working directory.
            var folder = Path.GetFullPath(args[0]);
            Utilities.PutRegistryValue("DataTrakHS", folder);

            EmvConfigManager.ConfigFile = Path.Combine(folder, "EmvConfig.cfg");
            foreach (var domain in EmvConfigManager.VersionConfig.Domains.OrderBy(d => d.LoadOrder))
                Console.WriteLine($"Domain {domain.DomainName}: {string.Join(", ", domain.Modules.Select(m => m.Name))}");

            var hwConfig = new HwServiceConfiguration();
            Console.WriteLine($"Configuration file exists: {hwConfig.ConfigurationFileExists}");
            Console.WriteLine($"Club number: {hwConfig.ClubNumber}");
            Console.WriteLine($"Socket port: {hwConfig.SocketPort}");
            Console.WriteLine($"WebSocket port: {hwConfig.WebSocketPort}");
            Console.WriteLine($"Verifone enabled: {hwConfig.VerifoneEnabled}");

            EmvConfigManager.ClubConfig.ClubId = hwConfig.ClubNumber;
            EmvConfigManager.Save();

            if (args.Length > 1)
            {
                var found = hwConfig.DisableModule(args[1]);
                hwConfig.SaveConfigFile();
                Console.WriteLine($"Plug-in {args[1]} found and disabled: {found}");
            }
        }
    }
}
