/*
 * Version reply fields, all strings except versionDescription, which is typed as object.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseGetVersion
    {
        public string versionResource { get; set; }
        public string versionNum { get; set; }
        public string versionAddtime { get; set; }
        public string versionFilepath { get; set; }
        public string versionUrl { get; set; }
        public string versionFilename { get; set; }
        /// <summary>
        /// Typed as object, so its content stays in whatever form the deserializer produces.
        /// ResponseVersionDescription declares fileSize, sha1 and des but is not referenced here.
        /// </summary>
        public object versionDescription { get; set; }

        /// <summary>
        /// A string, not a bool.
        /// </summary>
        public string enforceUpdate { get; set; }
        public string versionCode { get; set; }
    }

    public class ResponseVersionDescription
    {
        public string fileSize { get; set; }
        public string sha1 { get; set; }
        public string des { get; set; }
    }
}
