/*
 * Checks a value's string form against an email regex, case-insensitively. Null and empty values
 * pass, so this rule does not check that a value is present.
 */
using System;
using System.Text.RegularExpressions;
using PriviRex.Resources;

namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Email validation rule.
    /// </summary>
    class EmailValidationRule<T> : IValidationRule<T>
    {
        const string emailRegex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        public string ValidationMessage
        {
            get;
            set;
        }

        public bool Check(T value)
        {
             return IsValid(value);
        }
        
        public bool IsValid(object value)
        {
            if (value == null)
            {
                return true; //Avoid problem with binding in custom entry.
            }

            var strValue = value.ToString();

            if (!String.IsNullOrEmpty(strValue))
            {
                // The 250 ms limit bounds backtracking on long input; if it is exceeded,
                // Regex.IsMatch throws RegexMatchTimeoutException instead of returning false.
                var isEmail = Regex.IsMatch(strValue, emailRegex,
                        RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                
                if (!isEmail)
                {
                    // The message is set only on failure and stays set through later passing
                    // calls; ValidatableObject reads it only for rules that fail.
                    ValidationMessage = Resource.InvalidEmail;
                }
                        
                return isEmail;

            }

            return true;
        }
    }
}
