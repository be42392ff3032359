namespace DTO.Responses
{
    /// <summary>
    /// One kindergarten with free places of the requested type.
    /// </summary>
    public class DayCareFreePlaceDto
    {
        public int Id { get; set; }

        public int DayCareType { get; set; }

        public string DayCareTypeText { get; set; }

        public string DayCareWebSite { get; set; }

        public string Title { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public int Language { get; set; }

        public int FreeCount { get; set; }
    }
}
