using System;

namespace DTO.Responses
{
    /// <summary>
    /// Applicant's name and birth date found by the IIN.
    /// </summary>
    public class UserInfo
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MiddleName { get; set; }

        public DateTime BirthDate { get; set; }
    }
}
