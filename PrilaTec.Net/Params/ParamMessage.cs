/*
 * Mobile number plus an integer type for a message request. It is the one parameter class here
 * without [Serializable].
 */
namespace PrilaTec.Net.Params
{
    public class ParamMessage : ParamBase
    {
        public string mobileNum { get; set; }
        public int type { get; set; }

        public ParamMessage(string mobileNum, int type)
        {
            this.mobileNum = mobileNum;
            this.type = type;
        }
    }
}
