/*
 * Fails only when the ReferenceItem reference is null; the type parameter does not affect the
 * check.
 */
using PriviRex.Basics;
using Xamarin.Forms.Internals;

namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Is not null reference rule.
    /// </summary>
    public class IsNotNullReferenceItemRule<T> : IValidationRule<ReferenceItem>
    {
        public string ValidationMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Any non-null item passes, whatever its contents.
        /// </summary>
        public bool Check(ReferenceItem value)
        {
            if (value == null) {
                return false;
            }

            return true;
        }

        public IsNotNullReferenceItemRule(string validationMessage)
        {
            ValidationMessage = validationMessage;
        }

        /// <summary>
        /// Without an explicit message, this constructor falls back to a fixed Russian
        /// required-field message.
        /// </summary>
        public IsNotNullReferenceItemRule() : this("Поле обязательно для ввода")
        {
        }
    }
}
