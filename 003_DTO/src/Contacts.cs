/*
 * Holds a main and an additional phone and email as plain strings.
 */
namespace DTO
{
    public class Contacts
    {
        public string Phone { get; set; }

        public string AdditionalPhone { get; set; }

        public string Email { get; set; }

        public string AdditionalEmail { get; set; }
    }
}
