/*
 * Groups Info, Parent and Child data with a signed XML string in one object.
 */
namespace DTO
{
    public class AddStatement
    {
        public Info Info { get; set; }

        public Parent Parent { get; set; }

        public Child Child { get; set; }

        public string SignedXml { get; set; }
    }
}
