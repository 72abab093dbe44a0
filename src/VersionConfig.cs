/*
 * Is the root of the module tree: a named version with domains that each hold modules, plus a flag
 * for an update in progress. The comparer equates instances on Name and the two version strings
 * alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class VersionConfig
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string VerifoneVersion { get; set; }
        /// <summary>
        /// Created here so a collection initializer such as Domains = { ... } can Add to it without
        /// a null check.
        /// </summary>
        [DataMember]
        public List<DomainConfig> Domains { get; set; } = new List<DomainConfig>();
        [DataMember]
        public bool IsUpdateInstalling { get; set; } = false;

        public static IEqualityComparer<VersionConfig> NameVersionVerifoneVersionComparer { get; } = new NameVersionVerifoneVersionEqualityComparer();

        private sealed class NameVersionVerifoneVersionEqualityComparer : IEqualityComparer<VersionConfig>
        {
            public bool Equals(VersionConfig x, VersionConfig y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                // Domains and IsUpdateInstalling are not compared, so a config that is mid-update
                // still equals its idle copy.
                return string.Equals(x.Name, y.Name) && string.Equals(x.Version, y.Version) && string.Equals(x.VerifoneVersion, y.VerifoneVersion);
            }

            public int GetHashCode(VersionConfig obj)
            {
                unchecked
                {
                    var hashCode = obj.Name?.GetHashCode() ?? 0;
                    hashCode = (hashCode * 397) ^ (obj.Version?.GetHashCode() ?? 0);
                    // Null strings hash as 0, in line with string.Equals, where two nulls are
                    // equal.
                    hashCode = (hashCode * 397) ^ (obj.VerifoneVersion?.GetHashCode() ?? 0);
                    return hashCode;
                }
            }
        }
    }
}
