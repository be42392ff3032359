/*
 * Tests a string against a stored regex pattern. The regex is rebuilt on each Check, so a changed
 * RegexPattern takes effect at once.
 */
using System.Text.RegularExpressions;

namespace PriviRex.Validation.Rules
{
    /// <summary>
    /// Pattern rule.
    /// </summary>
    public class PatternRule : IValidationRule<string>
    {
        public string ValidationMessage
        {
            get;
            set;
        }

        public string RegexPattern
        {
            get;
            set;
        }

        public PatternRule(string pattern, string validationMessage)
        {
            ValidationMessage = validationMessage;
            RegexPattern = pattern;
        }

        public bool Check(string value)
        {
            var r = new Regex(RegexPattern);
            // IsMatch accepts a match anywhere in the text unless the pattern carries ^ and $
            // anchors; a null value throws ArgumentNullException.
            if (r.IsMatch(value))
            {
                return true;
            }

            return false;
        }
    }
}
