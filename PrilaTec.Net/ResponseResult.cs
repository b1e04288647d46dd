/*
 * Envelope that Post deserializes each reply into; IsSuccess picks which callback runs.
 */
namespace PrilaTec.Net
{
    public class ResponseResult<T>
    {
        public string status { set; get; }
        public string code { set; get; }
        public string message { set; get; }
        public string remark { set; get; }
        public T data { set; get; }

        /// <summary>
        /// Only the exact string "1" counts as success; "0", null or any other value is a failure.
        /// </summary>
        public bool IsSuccess { get { return status == "1"; } }
        public bool HasData { get { return IsSuccess && data != null; } }

        /// <summary>
        /// Builds a failure with status "0", a fixed code and the given message.
        /// </summary>
        public ResponseResult(string msg)
        {
            this.status = "0";
            this.code = "10000001";
            this.message = msg;
        }

        public ResponseResult()
        {
        }
    }
}
