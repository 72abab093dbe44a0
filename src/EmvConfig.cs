/*
 * Is the root object read from and written to the JSON config file, bundling the version tree, the
 * club and the installs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class EmvConfig
    {
        [DataMember]
        public VersionConfig Version;
        [DataMember]
        public ClubConfig Club;
        [DataMember]
        public List<AttendedInstall> AttendedInstalls = new List<AttendedInstall>();
    }
}
