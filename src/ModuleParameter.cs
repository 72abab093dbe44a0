/*
 * Holds one named string setting of a module, with an optional link back to that module.
 * KeyValueComparer equates parameters by key and value only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [DataContract(IsReference = true)]
    public class ModuleParameter
    {
        public ModuleParameter(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Lets a deserializer create an instance before it sets the members.
        /// </summary>
        public ModuleParameter()
        {
        }

        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public ModuleConfig Module { get; set; }

        public static IEqualityComparer<ModuleParameter> KeyValueComparer { get; } = new KeyValueEqualityComparer();

        private sealed class KeyValueEqualityComparer : IEqualityComparer<ModuleParameter>
        {
            public bool Equals(ModuleParameter x, ModuleParameter y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;
                return string.Equals(x.Key, y.Key) && string.Equals(x.Value, y.Value);
            }

            public int GetHashCode(ModuleParameter obj)
            {
                unchecked
                {
                    // Worked case: a key hash of 2 and a value hash of 5 give 2*397 ^ 5 = 794 ^ 5
                    // = 799. A null key adds 0, leaving just the value hash.
                    return ((obj.Key?.GetHashCode() ?? 0) * 397) ^ (obj.Value?.GetHashCode() ?? 0);
                }
            }
        }
    }
}
