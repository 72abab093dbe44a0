/*
 * Holds one install record (version, optional date, script file name), kept as a list in EmvConfig
 * and written to its JSON file. The static comparer gives value equality over all three fields for
 * use in sets, dictionaries or Distinct.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class AttendedInstall
    {
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public DateTime? InstallDate { get; set; }
        [DataMember]
        public string ScriptFilename { get; set; }

        public static IEqualityComparer<AttendedInstall> AttendedInstallComparer { get; } = new AttendedInstallEqualityComparer();

        private sealed class AttendedInstallEqualityComparer : IEqualityComparer<AttendedInstall>
        {
            public bool Equals(AttendedInstall x, AttendedInstall y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // Runtime types must match exactly, so a subclass instance never equals a base
                // instance, even when the fields are equal.
                if (x.GetType() != y.GetType()) return false;
                return string.Equals(x.Version, y.Version) && x.InstallDate.Equals(y.InstallDate) && string.Equals(x.ScriptFilename, y.ScriptFilename);
            }

            public int GetHashCode(AttendedInstall obj)
            {
                unchecked
                {
                    var hashCode = obj.Version?.GetHashCode() ?? 0;
                    // A missing InstallDate hashes to 0, and two missing dates compare equal, so
                    // such records match on the strings alone.
                    hashCode = (hashCode * 397) ^ obj.InstallDate.GetHashCode();
                    hashCode = (hashCode * 397) ^ (obj.ScriptFilename?.GetHashCode() ?? 0);
                    return hashCode;
                }
            }
        }
    }
}
