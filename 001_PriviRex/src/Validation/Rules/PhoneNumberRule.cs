using System.Text.RegularExpressions;
namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Phone number rule.
    /// </summary>
    class PhoneNumberRule<T> : IValidationRule<string>
    {
        /// <summary>
        /// Anchored at both ends. Example: "+7 (701) 123-4567" matches, and the same text followed
        /// by extra characters does not.
        /// </summary>
        readonly Regex _format = new Regex(@"^(\+\d)\ \(\d{3}\)\ \d{3}\-\d{4}$");

        public string ValidationMessage
        {
            get;
            set;
        }

        public bool Check(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true; //Avoid problem with binding in custom entry.
            }

            return _format.IsMatch(value);
        }
    }
}
