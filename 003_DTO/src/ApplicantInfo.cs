namespace DTO
{
    /// <summary>
    /// Applicant as shown on a kindergarten request; every field is text.
    /// </summary>
    public class ApplicantInfo
    {
        public string Xin { get; set; }

        public string Name { get; set; }

        public string BirthDate { get; set; }

        public string Address { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }
    }
}
