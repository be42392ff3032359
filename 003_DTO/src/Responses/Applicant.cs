namespace DTO.Responses
{
    /// <summary>
    /// Applicant of a school request, every field as text.
    /// </summary>
    public class Applicant
    {
        public string Xin { get; set; }

        public string Name { get; set; }

        public string BirthDate { get; set; }

        public string Address { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }
    }

    /// <summary>
    /// Child of a school request, every field as text, unlike DTO.Child.
    /// </summary>
    public class Child
    {
        public string Xin { get; set; }

        public string Name { get; set; }

        public string BirthDate { get; set; }

        public string Address { get; set; }
    }
}
