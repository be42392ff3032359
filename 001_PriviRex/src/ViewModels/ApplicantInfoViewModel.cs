/*
 * Holds the applicant's identity and contact fields for the request details screen, each wrapped
 * in a ValidatableObject. The constructor sets every field to "-", so the screen shows a dash
 * until loaded data replaces the value.
 */
using PriviRex.Validation;

namespace PriviRex.ViewModels
{
    public class ApplicantInfoViewModel
    {
        public ValidatableObject<string> Xin { get; set; }

        public ValidatableObject<string> Name { get; set; }

        public ValidatableObject<string> BirthDate { get; set; }

        public ValidatableObject<string> Address { get; set; }

        public ValidatableObject<string> Email { get; set; }

        public ValidatableObject<string> Phone { get; set; }

        public ApplicantInfoViewModel()
        {
            Name = new ValidatableObject<string>("-");
            Xin = new ValidatableObject<string>("-");
            Address = new ValidatableObject<string>("-");
            BirthDate = new ValidatableObject<string>("-");
            Email = new ValidatableObject<string>("-");
            Phone = new ValidatableObject<string>("-");
        }
    }
}
