namespace PriviRex.Models
{
    /// <summary>
    /// One kindergarten request in the applicant's application log.
    /// </summary>
    public class ApplicationLogItem
    {
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public string ChildFullName { get; set; }

        public string ChildXin { get; set; }

        public string ChildBirthDateText { get; set; }
    }
}
