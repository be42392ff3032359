/*
 * Reports success, error text and a short code; the generic subclass adds a typed Data.
 */
namespace DTO
{
    public class SimpleResponse
    {
        public bool IsSuccess { get; set; }

        public string ErrorText { get; set; }

        public short Code { get; set; }
    }

    public class SimpleResponse<T> : SimpleResponse
    {
        public T Data { get; set; }
    }
}
