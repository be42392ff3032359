/*
 * Unit checks for the validation rules, ValidatableObject and PhoneNumberConverter, with no page
 * involved. Each rule is called through Check, which returns whether the value passes and, on
 * failure, leaves the reason in ValidationMessage. ValidatableObject runs its Validations list and
 * gathers those reasons. The IIN cases come from Iin.Of, so the control digit is right and only
 * the part under test is wrong.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PriviRex.Converter;
using PriviRex.Helpers;
using PriviRex.Resources;
using PriviRex.Validation;
using PriviRex.Validation.Rules;
using Xunit;

namespace PriviRex.Tests
{
    public class RuleTests
    {
        [Fact]
        public void XinNeedsTwelveDigits()
        {
            var rule = new XinValidatorRule<string>();
            // Eleven digits fail on length, and so does a twelfth character that is not a digit,
            // while null passes this rule.
            Assert.False(rule.Check("21031550000"));
            Assert.Equal(Resource.XinRequired12Digit, rule.ValidationMessage);
            Assert.False(rule.Check("21031550000a"));
            Assert.True(rule.Check(null));
        }

        [Fact]
        public void XinChecksumTakesTheSecondPassWhenTheFirstGivesTen()
        {
            var rule = new XinValidatorRule<string>();
            // Worked check with the weights 1 to 11 of Iin's Control: 2·1+1·2+0·3+3·4+1·5+5·6+5·7
            // plus four zeros gives 86, and 86 mod 11 is 9, so only 9 as the twelfth digit passes.
            Assert.True(rule.Check("210315500009"));
            Assert.False(rule.Check("210315500008"));
            Assert.Equal(Resource.IncorrectValueXin, rule.ValidationMessage);
            // 21031550180: the first pass gives 10, the second 7.
            Assert.True(rule.Check("210315501807"));
            // 21031550187: both passes give 10, so no last digit matches.
            Assert.All(Enumerable.Range(0, 10), d => Assert.False(rule.Check("21031550187" + d)));
        }

        [Fact]
        public void XinRejectsAMonthOrDayThatDoesNotExist()
        {
            var rule = new XinValidatorRule<string>();
            // In the yyMMdd layout that Iin.Of uses, these are month 13, 30 February 2021, 29
            // February of the leap year 2020 and day 00, so only the date decides each result.
            Assert.False(rule.Check(Iin.Of("2113155")));
            Assert.Equal(Resource.IncorrectValueXin, rule.ValidationMessage);
            Assert.False(rule.Check(Iin.Of("2102305")));
            Assert.True(rule.Check(Iin.Of("2002295")));
            Assert.False(rule.Check(Iin.Of("2102005")));
        }

        [Fact]
        public void XinAgeIsTakenOnTheFirstOfSeptember()
        {
            var year = DateTime.Now.Year;
            var rule = new XinValidatorRule<string>(6, 1);
            GlobalSettingsHelper.Instance.IsKindergarten = true;
            // Kindergarten: a birthday after 1 September is not yet counted.
            Assert.True(rule.Check(Iin.Of(new DateTime(year - 7, 9, 2))));
            Assert.False(rule.Check(Iin.Of(new DateTime(year - 7, 9, 1))));
            Assert.Equal(Resource.IncorrectBirthDayInIin, rule.ValidationMessage);
            Assert.False(rule.Check(Iin.Of(new DateTime(year - 1, 10, 1))));
            Assert.True(rule.Check(Iin.Of(new DateTime(year - 1, 8, 20))));

            // School: the plain difference of years.
            GlobalSettingsHelper.Instance.IsKindergarten = false;
            // The plain difference of years makes this child 7, so it fails.
            Assert.False(rule.Check(Iin.Of(new DateTime(year - 7, 9, 2))));
            // IsKindergarten is a shared singleton and tests run one at a time, so it is set back
            // for the tests that follow.
            GlobalSettingsHelper.Instance.IsKindergarten = true;
        }

        [Fact]
        public void PhoneNumberMustFollowTheMask()
        {
            var rule = new PhoneNumberRule<string>();
            Assert.True(rule.Check("+7 (701) 123-4567"));
            // An empty number passes; only a filled-in number must match the full mask.
            Assert.True(rule.Check(""));
            Assert.False(rule.Check("+7 (701) 123-456"));
            Assert.False(rule.Check("87011234567"));
        }

        [Fact]
        public void EmailRuleSetsItsMessageOnFailure()
        {
            var rule = new EmailValidationRule<string>();
            Assert.True(rule.Check("parent@mail.kz"));
            Assert.True(rule.Check(null));
            Assert.False(rule.Check("parent@"));
            Assert.Equal(Resource.InvalidEmail, rule.ValidationMessage);
        }

        [Fact]
        public void MinLengthCountsCharacters()
        {
            var rule = new MinLengthRule<string>(6);
            Assert.False(rule.Check("12345"));
            Assert.True(rule.Check("123456"));
            Assert.False(rule.Check(null));
            Assert.Equal("Минимальное количество символов - 6", rule.ValidationMessage);
        }

        [Fact]
        public void ValidateCollectsTheMessageOfEveryFailingRule()
        {
            var code = new ValidatableObject<string>("12");
            code.Validations.Add(new IsNotNullOrEmptyRule<string>("required"));
            code.Validations.Add(new MinLengthRule<string>(6));
            code.Validations.Add(new AbstractValidationRule<string>(v => v.All(char.IsDigit), "digits"));
            code.Validations.Add(new AbstractValidationRule<string>(v => v.StartsWith("9"), "nine"));
            var changed = new List<string>();
            code.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // For "12", the not-empty and digits rules pass while the length and "nine" rules
            // fail, and Errors keeps their messages in the order the rules were added.
            Assert.False(code.Validate());
            Assert.Equal(new[] { "Минимальное количество символов - 6", "nine" }, code.Errors);
            Assert.True(code.IsNotValid);
            Assert.Contains("Errors", changed);

            code.Value = "912345";
            Assert.True(code.Validate());
            Assert.Empty(code.Errors);
            Assert.False(code.IsNotValid);
        }

        [Fact]
        public void PhoneNumberConverterFormatsAndStrips()
        {
            var converter = new PhoneNumberConverter();
            object Convert(object v) => converter.Convert(v, typeof(string), null, CultureInfo.InvariantCulture);
            Assert.Equal("", Convert(null));
            // A single digit comes back as it is. From two digits on, the first is dropped and the
            // next three go in brackets, then three more, a dash and the rest, so 77071234567
            // becomes (770)712-34567.
            Assert.Equal("7", Convert("7"));
            Assert.Equal("(77", Convert("77"));
            Assert.Equal("(770)71", Convert("77071"));
            Assert.Equal("(770)712-34567", Convert("77071234567"));
            Assert.Equal("(770)712-34567", Convert("(770)712-34567"));
            // ConvertBack keeps only the digits, the country code included.
            Assert.Equal("77011234567", converter.ConvertBack("+7 (701) 123-4567", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("", converter.ConvertBack(null, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
