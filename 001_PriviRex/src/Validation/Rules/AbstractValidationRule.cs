using System;
using PriviRex.Basics;

namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Abstract validation rule.
    /// </summary>
    public class AbstractValidationRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// Wraps a delegate as a rule. The message is fixed at construction, and the delegate
        /// decides validity on its own.
        /// </summary>
        private readonly Func<T, bool> _validationFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractValidationRule`1"/> class.
        /// </summary>
        public AbstractValidationRule(Func<T, bool> validationFunc, string validationErrorMessage)
        {
            _validationFunc = validationFunc;
            ValidationMessage = validationErrorMessage;
        }

        /// <summary>
        /// Gets or sets the validation message.
        /// </summary>
        /// <value>The validation message.</value>
        public string ValidationMessage { get; set; }

        /// <summary>
        /// Check the specified value.
        /// </summary>
        /// <param name="value">Value.</param>
        public bool Check(T value)
        {
            return _validationFunc(value);
        }
    }
}
