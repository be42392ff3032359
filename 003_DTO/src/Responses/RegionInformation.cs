namespace DTO.Responses
{
    /// <summary>
    /// The region's website and call-centre phone.
    /// </summary>
    public class RegionInformation
    {
        public string Website { get; set; }

        public string Phone { get; set; }
    }

    /// <summary>
    /// One district of the region; Value is the district id as text.
    /// </summary>
    public class SubregionInformation
    {
        public string Value { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A school class type with its Russian and Kazakh names.
    /// </summary>
    public class SchoolTypeDictionary
    {
        public long Id { get; set; }

        public string NameRu { get; set; }

        public string NameKz { get; set; }
    }
}
