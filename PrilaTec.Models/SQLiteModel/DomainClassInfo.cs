/*
 * Row for a domain class: code, name, level, parent code and index, all held as strings.
 */
namespace PrilaTec.Models.SQLiteModel
{
    public class DomainClassInfo
    {
        public string DomainCode{ get; set; }

        public string DomainName { get; set; }

        public string Level { get; set; }

        public string ParentCode { get; set; }

        public string Idx { get; set; }
    }
}
