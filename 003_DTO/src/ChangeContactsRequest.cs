/*
 * Carries four contact strings, two phones and two emails, for a contact change.
 */
namespace DTO
{
    public class ChangeContactsRequest
    {
        public string Phone { get; set; }

        public string AdditionaPhone { get; set; }

        public string Email { get; set; }

        public string AdditionalEmail { get; set; }
    }
}
