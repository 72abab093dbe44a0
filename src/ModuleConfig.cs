/*
 * Describes one loadable module: its file, version, flags, load order, install time and key/value
 * parameters, plus a link back to its DomainConfig. The comparer gives value equality over
 * identity and load fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class ModuleConfig
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string Hash { get; set; }
        [DataMember]
        public bool Enabled { get; set; }
        [DataMember]
        public bool AutoLoad { get; set; }
        [DataMember]
        public int LoadOrder { get; set; }
        [DataMember]
        public DateTime Installed { get; set; }
        /// <summary>
        /// Starts empty so parameters can be added right after construction.
        /// </summary>
        [DataMember]
        public List<ModuleParameter> ModuleParameters { get; set; } = new List<ModuleParameter>();
        /// <summary>
        /// Points back at the owning domain, which forms a cycle with DomainConfig.Modules.
        /// IsReference lets a serializer that honors it write shared objects once and refer back to
        /// them. The defaults leave it null.
        /// </summary>
        [DataMember]
        public DomainConfig Domain { get; set; }

        public static IEqualityComparer<ModuleConfig> ModuleConfigComparer { get; } = new ModuleConfigEqualityComparer();

        private sealed class ModuleConfigEqualityComparer : IEqualityComparer<ModuleConfig>
        {
            public bool Equals(ModuleConfig x, ModuleConfig y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                // Hash, Enabled, Installed, ModuleParameters and Domain are ignored, so the same
                // module rebuilt at another time still matches.
                return string.Equals(x.Name, y.Name) && string.Equals(x.Version, y.Version) && string.Equals(x.Description, y.Description) &&
                       string.Equals(x.FileName, y.FileName) && x.AutoLoad == y.AutoLoad && x.LoadOrder == y.LoadOrder;
            }

            public int GetHashCode(ModuleConfig obj)
            {
                unchecked
                {
                    var hashCode = obj.Name?.GetHashCode() ?? 0;
                    hashCode = (hashCode * 397) ^ (obj.Version?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (obj.Description?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (obj.FileName?.GetHashCode() ?? 0);
                    // true hashes as 1 and false as 0, in line with the AutoLoad comparison.
                    hashCode = (hashCode * 397) ^ obj.AutoLoad.GetHashCode();
                    hashCode = (hashCode * 397) ^ obj.LoadOrder;
                    return hashCode;
                }
            }
        }
    }
}
