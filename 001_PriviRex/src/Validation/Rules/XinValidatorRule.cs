/*
 * Validates a 12-digit number: its checksum, its month and, when the fifth digit is 0–3, an
 * embedded birth date with optional age bounds. IsValid and IsXin run the same sequence of checks.
 * IsValid also records a message for the first failing check in ValidationMessage, which stays on
 * the instance until the next failure. GetAge, used for the age bounds, counts years up to 1
 * September of the current year.
 */
using System;
using System.Linq;

namespace PriviRex.Validation.Rules
{
    public class XinValidatorRule<T> : IValidationRule<T>
    {
        private const int BaseLength = 11;
        private const int TotalLength = 12;

        private bool? _isBin;
        private int? _maxAge;
        private int? _minAge;
        public string ValidationMessage
        {
            get;
            set;
        }

        public bool Check(T value)
        {
            return IsValid(value);
        }

        public XinValidatorRule()
        {
        }

        /// <summary>
        /// maxAge is compared with the age computed from the full birth date. minAge, when not
        /// null, is compared with an age computed from the first day of the birth month.
        /// </summary>
        public XinValidatorRule(int maxAge, int? minAge)
        {
            _maxAge = maxAge;
            _minAge = minAge;
        }

        public bool IsValid(object value)
        {
            if (value == null) {
                return true; //Avoid problem with binding in custom entry.
            }

            var xin = value.ToString();

            // Length and digits are checked first, so the later Substring calls and digit
            // arithmetic stay in range.
            if (xin.Length != TotalLength || !xin.All(char.IsDigit))
            {
                ValidationMessage = PriviRex.Resources.Resource.XinRequired12Digit;
                return false;
            }

            // Weighted sum of the first 11 digits mod 11, with weights 1–11. A result of 10 is
            // retried with weights 3–11, 1, 2; if the retry also gives 10, it cannot equal a digit
            // and the number fails.
            int control = GetControlDigit(xin, 0);

            if (control == 10)
            {
                control = GetControlDigit(xin, 2);
            }

            if (control != (xin.Last() - '0'))
            {
                ValidationMessage = PriviRex.Resources.Resource.IncorrectValueXin;
                return false;
            }

            var month = GetNumber(xin, 2, 2);
            if (month < 1 || month > 12)
            {
                ValidationMessage = PriviRex.Resources.Resource.IncorrectValueXin;
                return false;
            }

            // Index 4 is the tens digit of the day in a date, and a value above 3 cannot start a
            // day, so such numbers skip the date checks.
            var isBin = GetNumber(xin, 4, 1) > 3;
            if (_isBin.HasValue && (isBin != _isBin))
            {
                ValidationMessage = (_isBin.Value)
                    ? PriviRex.Resources.Resource.IncorrectValueXin
                    : PriviRex.Resources.Resource.IncorrectValueXin;
                return false;
            }

            if (!isBin) //ИИН
            {
                var sex = GetNumber(xin, 6, 1);

                if (sex < 0 || sex > 8)
                {
                    ValidationMessage = PriviRex.Resources.Resource.IncorrectValueXin;
                    return false;
                }

                // The seventh digit picks the century: 1–2 give the 1800s, 3–4 the 1900s, 0 and
                // 5–6 the 2000s, 7–8 the 2100s; 9 was rejected above. Example: year digits 05 with
                // digit 5 give 5 + 20*100 = 2005.
                var century = (sex == 0) ? 2 : (sex - 1) / 2;

                // Starts at the first of the month, so the day can be checked against that month's
                // length before it is added.
                var bdt = new DateTime(GetNumber(xin, 0) + ((18 + century) * 100), GetNumber(xin, 2), 1);

                var day = GetNumber(xin, 4);
                if (day < 1 || day > DateTime.DaysInMonth(bdt.Year, bdt.Month))
                {
                    ValidationMessage = PriviRex.Resources.Resource.IncorrectValueXin;
                    return false;
                }

                bdt = bdt.AddDays(day - 1);
                
                if (_maxAge != null)
                {
                    // Age is measured at 1 September of the current year, not today.
                    if (GetAge(new DateTime(DateTime.Now.Year, 9, 1), bdt) > _maxAge.Value)
                    {
                        ValidationMessage = PriviRex.Resources.Resource.IncorrectBirthDayInIin;
                        return false;
                    }
                }
                if (_minAge != null)
                {
                    var minBdt = new DateTime(GetNumber(xin, 0) + ((18 + century) * 100), GetNumber(xin, 2), 1);
                    if (GetAge(new DateTime(DateTime.Now.Year, 9, 1), minBdt) < _minAge.Value)
                    {
                        ValidationMessage = PriviRex.Resources.Resource.IncorrectBirthDayInIin;
                        return false;
                    }
                }
            }

            return true;
        }

        private static int GetControlDigit(string xin, int offset)
        {
            int control = 0;
            for (int i = 0; i < BaseLength; ++i)
            {
                // Keeps the running sum reduced mod 11 at each step; ((i + offset) % 11) + 1 turns
                // offset 2 into weights 3 to 11, then 1, 2.
                control = (control + (xin[i] - '0') * (((i + offset) % BaseLength) + 1)) % BaseLength;
            }

            return control;
        }

        /// <summary>
        /// Parses length digits starting at offset; the default of 2 reads the year, month or day
        /// pairs.
        /// </summary>
        private static int GetNumber(string xin, int offset, int length = 2)
        {
            var str = xin.Substring(offset, length);
            return int.Parse(str);
        }

        public static int GetAge(DateTime now, DateTime birthday)
        {
            // Difference in calendar years. Only when the global kindergarten setting is on is one
            // subtracted if the birthday has not yet come in now's year. Example: now 1 Sep 2024
            // and birthday 5 Oct 2019 give 5, or 4 with the setting on.
            int age = now.Year - birthday.Year;
            
            if (Helpers.GlobalSettingsHelper.Instance.IsKindergarten)
            {
                if (now.Month < birthday.Month || (now.Month == birthday.Month && now.Day < birthday.Day))
                {
                    age--;
                }
            }
            
            return age;
        }
        
        /// <summary>
        /// Same checks as IsValid, but without messages and without the minimum-age check. A null
        /// value throws.
        /// </summary>
        public bool IsXin(string xin)
        {
            if (xin.Length != TotalLength || !xin.All(char.IsDigit))
            {
                return false;
            }

            int control = GetControlDigit(xin, 0);

            if (control == 10)
            {
                control = GetControlDigit(xin, 2);
            }

            if (control != (xin.Last() - '0'))
            {
                return false;
            }

            var month = GetNumber(xin, 2, 2);
            if (month < 1 || month > 12)
            {
                return false;
            }

            var isBin = GetNumber(xin, 4, 1) > 3;
            if (_isBin.HasValue && (isBin != _isBin))
            {
                return false;
            }

            if (!isBin)
            {
                var sex = GetNumber(xin, 6, 1);

                if (sex < 0 || sex > 8)
                {
                    return false;
                }

                var century = (sex == 0) ? 2 : (sex - 1) / 2;

                var bdt = new DateTime(GetNumber(xin, 0) + ((18 + century) * 100), GetNumber(xin, 2), 1);

                var day = GetNumber(xin, 4);
                if (day < 1 || day > DateTime.DaysInMonth(bdt.Year, bdt.Month))
                {
                    return false;
                }

                bdt = bdt.AddDays(day - 1);

                if (_maxAge != null)
                {
                    if (GetAge(new DateTime(DateTime.Now.Year, 9, 1), bdt) > _maxAge.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
