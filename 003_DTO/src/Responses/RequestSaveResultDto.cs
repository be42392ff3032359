/*
 * Returns a saved request's id, its queue number as text, and a Uid.
 */
namespace DTO.Responses
{
    public class RequestSaveResultDto
    {
        public long RequestId { get; set; }

        public string QueueNumber { get; set; }

        public string Uid { get; set; }
    }
}
