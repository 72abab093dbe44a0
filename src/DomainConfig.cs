/*
 * Describes one named group of modules with a base directory, a start flag and a load order.
 * VersionConfig holds a list of these, and the comparer gives value equality for them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class DomainConfig
    {
        [DataMember]
        public string DomainName { get; set; }
        [DataMember]
        public string DirectoryBase { get; set; }
        [DataMember]
        public bool AutoStart { get; set; }
        [DataMember]
        public int LoadOrder { get; set; }
        /// <summary>
        /// Starts as an empty list so the defaults can Add modules right after construction.
        /// </summary>
        [DataMember]
        public List<ModuleConfig> Modules { get; set; } = new List<ModuleConfig>();
        [DataMember]
        public VersionConfig Version { get; set; }

        public static IEqualityComparer<DomainConfig> DomainConfigComparer { get; } = new DomainConfigEqualityComparer();

        private sealed class DomainConfigEqualityComparer : IEqualityComparer<DomainConfig>
        {
            public bool Equals(DomainConfig x, DomainConfig y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                // Modules is left out, so domains with different module lists can be equal.
                // Version goes through object.Equals, and VersionConfig has no Equals override, so
                // this tests for the same instance, not for its name and version comparer.
                return string.Equals(x.DomainName, y.DomainName) && string.Equals(x.DirectoryBase, y.DirectoryBase) && x.AutoStart == y.AutoStart && x.LoadOrder == y.LoadOrder && Equals(x.Version, y.Version);
            }

            public int GetHashCode(DomainConfig obj)
            {
                unchecked
                {
                    var hashCode = obj.DomainName?.GetHashCode() ?? 0;
                    hashCode = (hashCode * 397) ^ (obj.DirectoryBase?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ obj.AutoStart.GetHashCode();
                    // LoadOrder is mixed in as its raw int value. Version adds its default
                    // reference hash, which matches the reference comparison above.
                    hashCode = (hashCode * 397) ^ obj.LoadOrder;
                    hashCode = (hashCode * 397) ^ (obj.Version?.GetHashCode() ?? 0);
                    return hashCode;
                }
            }
        }
    }
}
