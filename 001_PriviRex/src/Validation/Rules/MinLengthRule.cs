/*
 * Passes only strings that are at least a given number of characters long.
 */
using System;

namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Minimum Length.
    /// </summary>
    public class MinLengthRule<T> : IValidationRule<T>
    {
        private readonly int _length;
        public string ValidationMessage
        {
            get;
            set;
        }

        /// <summary>
        /// This overload leaves _length at 0, so only null or non-string values fail.
        /// </summary>
        public MinLengthRule(String validationMessage)
        {
            ValidationMessage = validationMessage;
        }

        public MinLengthRule(int length)
        {
            _length = length;
            // Example: length 3 puts 3 in the message; "ab" then fails and "abc" passes.
            ValidationMessage = $"Минимальное количество символов - {length}";
        }

        public bool Check(T value)
        {
            // A null or non-string value makes s null, and fails the rule.
            var s = value as string;
            if (s == null || s.Length < _length)
            {
                return false;
            }
            return true;
        }
    }
}
