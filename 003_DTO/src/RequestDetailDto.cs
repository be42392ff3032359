/*
 * Combines applicant, child, request, state and document parts; States is DTO.StateInfo, a History
 * list, not DTO.Responses.StateInfo.
 */
namespace DTO
{
    public class RequestDetailDto
    {
        public ApplicantInfo Applicant { get; set; }

        public ChildrenInfo Child { get; set; }

        public RequestInfo Request { get; set; }

        public StateInfo States { get; set; }

        public DocumentsInfo Documents { get; set; }
    }
}
