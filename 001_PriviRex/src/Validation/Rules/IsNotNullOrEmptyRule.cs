/*
 * A required-field rule; its message defaults to the FieldIsRequired resource and can be replaced.
 */
using PriviRex.Resources;

namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Fails a null value and an empty string.
    /// </summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public IsNotNullOrEmptyRule() : this(Resource.FieldIsRequired)
        {
        }

        public IsNotNullOrEmptyRule(string validationMessage)
        {
            ValidationMessage = validationMessage;
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            // Only strings are length-tested: " " and any non-null non-string value pass.
            return value != null && !(value is string text && text.Length == 0);
        }
    }
}
