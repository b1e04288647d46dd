/*
 * Row holding a member's name, password and an integer auto-login flag.
 */
namespace PrilaTec.Models.SQLiteModel
{
    public class UserInfo
    {
        public string MemberName { get; set; }

        public string Password { get; set; }

        public int AutoLogin { get; set; }
    }
}
