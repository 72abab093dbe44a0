using System.Collections.Generic;

namespace SOLMEREN.Modules.Configuration
{
    /// <summary>
    /// One plug-in of the hardware service configuration file. Enabled keeps the file's text,
    /// such as "True" or "False".
    /// </summary>
    public class HwModuleConfig
    {
        public string ModuleName { get; set; }
        public string ModuleDescription { get; set; }
        public string Enabled { get; set; }
        public string Version { get; set; }
        public Dictionary<string, string> ItemsList { get; } = new Dictionary<string, string>();
    }
}
