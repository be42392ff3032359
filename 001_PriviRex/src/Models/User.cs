namespace PriviRex.Models
{
    /// <summary>
    /// The applicant's contacts as the user API sends and takes them.
    /// </summary>
    public class User
    {
        public string IIN { get; set; }

        public string Phone { get; set; }

        public string AddittionalPhone { get; set; }

        public string Email { get; set; }

        public string AddittionalEmail { get; set; }
    }
}
