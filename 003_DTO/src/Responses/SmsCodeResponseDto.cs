/*
 * Carries Data text with a success flag, error text and a code, like SimpleResponse but with an
 * int Code.
 */
namespace DTO.Responses
{
    public class SmsCodeResponseDto
    {
        public string Data { get; set; }

        public bool IsSuccess { get; set; }

        public string ErrorText { get; set; }

        public int Code { get; set; }
    }
}
