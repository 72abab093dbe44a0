/*
 * The StringEnumConverter attribute makes Json.NET write and read these enum values as their
 * names, such as "Prod", not as integers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EnvironmentType
    {
        Prod,
        Dev
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CredentialType
    {
        Ftp,
        WebService,
    }
}
