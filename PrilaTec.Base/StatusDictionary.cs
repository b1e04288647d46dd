/*
 * Process-wide flags and keys, held in public static fields that any code may read or change.
 */
namespace PrilaTec.Base
{
    public class StatusDictionary
    {
        public static bool UPDATELOACK = false;

        public static bool ISREPAIR = false;

        public static string CURRVERSION = string.Empty;

        public static string MANAGERRECENT = "RECENT";
        public static string UDISKRECENT = "RECENT2";

    }
}
