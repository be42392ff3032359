using System;

namespace PriviRex.Requests
{
    /// <summary>
    /// Sign-in by IIN (UserName), phone and the SMS code.
    /// </summary>
    public class AuthorizeRequest
    {
        public string UserName { get; set; }

        public string Phone { get; set; }

        public string Code { get; set; }
    }

    /// <summary>
    /// Checks the SMS code sent to a new phone.
    /// </summary>
    public class VerifyRequest
    {
        public string Phone { get; set; }

        public string Code { get; set; }
    }

    /// <summary>
    /// New privilege of a kindergarten request with the photos that prove it.
    /// </summary>
    public class ChangePrivilegeRequest
    {
        public long Id { get; set; }

        public long Privilage { get; set; }

        public Files[] Files { get; set; }
    }

    /// <summary>
    /// One attached file, its content in base64.
    /// </summary>
    public class Files
    {
        public string Name { get; set; }

        public string MimeType { get; set; }

        public string Content { get; set; }
    }

    /// <summary>
    /// Asks for the free places of one kindergarten type for a request.
    /// </summary>
    public class KindergartenRequest
    {
        public long RequestId { get; set; }

        public int FreePlaceType { get; set; }
    }

    /// <summary>
    /// Books a free place for a request.
    /// </summary>
    public class ExecuteRequest
    {
        public long RequestId { get; set; }

        public long FreePlaceId { get; set; }

        public int FreePlaceType { get; set; }
    }

    public class ApproveInteresRequest
    {
        public long RequestId { get; set; }
    }

    /// <summary>
    /// The applicant's kindergarten requests.
    /// </summary>
    public class ApplicationLogRequest
    {
        public string ApplicantXin { get; set; }
    }

    /// <summary>
    /// Details of one kindergarten request of the applicant.
    /// </summary>
    public class ApplicationLogDetailRequest
    {
        public long Id { get; set; }

        public string ApplicantXin { get; set; }
    }

    /// <summary>
    /// Queue search by the child's IIN, or by the child's names and birth date.
    /// </summary>
    public class QueueNumberRequest
    {
        public string ChildrenIin { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public DateTime? BirthDate { get; set; }
    }
}
