namespace DTO
{
    /// <summary>
    /// Personal data of an applicant or a child, identified by the IIN.
    /// </summary>
    public class Profile
    {
        public string Iin { get; set; }
    }
}
