/*
 * Wraps the club identifier stored in EmvConfig. ClubIdComparer treats two instances of the same
 * runtime type as equal when their ClubId strings match ordinally.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class ClubConfig
    {
        [DataMember]
        public string ClubId { get; set; }
        public static IEqualityComparer<ClubConfig> ClubIdComparer { get; } = new ClubIdEqualityComparer();

        private sealed class ClubIdEqualityComparer : IEqualityComparer<ClubConfig>
        {
            public bool Equals(ClubConfig x, ClubConfig y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                return string.Equals(x.ClubId, y.ClubId);
            }

            public int GetHashCode(ClubConfig obj)
            {
                // A null ClubId hashes to 0, in line with Equals, where two null ids are equal.
                return obj.ClubId?.GetHashCode() ?? 0;
            }
        }
    }
}
