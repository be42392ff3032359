using System.Linq;
using PriviRex.Basics;
using System.Collections.Generic;

namespace PriviRex.Validation
{
    /// <summary>
    /// Validatable object.
    /// </summary>
    public class ValidatableObject<T> : ObservableObject, IValidity
    {
        /// <summary>
        /// Holds the field value, the rules to check it against, and the messages from the last
        /// check. IsValid starts true, so a field that has never been validated shows no error.
        /// </summary>
        private readonly List<IValidationRule<T>> _validations;
        private List<string> _errors;
        private T _value;
        private bool _isValid;
        private bool _isNotValid;

        /// <summary>
        /// Gets the validations.
        /// </summary>
        /// <value>The validations.</value>
        public List<IValidationRule<T>> Validations => _validations;

        /// <summary>
        /// Gets the errors.
        /// </summary>
        /// <value>The errors.</value>
        public List<string> Errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public T Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                SetProperty(ref _isValid, value);
                // IsNotValid is kept as the exact negation so bindings can use either flag without
                // a converter.
                IsNotValid = !value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is not valid.
        /// </summary>
        /// <value><c>true</c> if this instance is not valid; otherwise, <c>false</c>.</value>
        public bool IsNotValid
        {
            get { return _isNotValid; }
            set { SetProperty(ref _isNotValid, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatableObject`1"/> class.
        /// </summary>
        public ValidatableObject()
        {
            _isValid = true;
            _errors = new List<string>();
            _validations = new List<IValidationRule<T>>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatableObject`1"/> class.
        /// </summary>
        public ValidatableObject(T defaultValue)
            : this()
        {
            Value = defaultValue;
        }

        /// <summary>
        /// Validate this instance.
        /// </summary>
        public bool Validate()
        {
            Errors.Clear();

            // Every rule is evaluated, not just the first failing one. Rules that set their own
            // message while checking contribute that message, because Select reads it after Check
            // has run.
            var errors = _validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage);

            // A new list is assigned so that SetProperty raises a change notification; clearing
            // the old list above does not notify.
            Errors = errors.ToList();
            IsValid = !Errors.Any();

            return IsValid;
        }
    }
}
