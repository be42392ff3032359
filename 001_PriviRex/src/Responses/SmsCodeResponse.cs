/*
 * Holds a reply's string data, success flag, error text and numeric code.
 */
namespace PriviRex.Responses
{
    public class SmsCodeResponse
    {
        public string Data { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorText { get; set; }
        public int Code { get; set; }
    }
}
