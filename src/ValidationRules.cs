using System.Linq;
using System.Text.RegularExpressions;

namespace FENTARO.StudentApp
{
    public class EmailRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value is string text && Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }

    /// <summary>
    /// At least 8 characters with an upper case letter, a lower case letter and a special character.
    /// </summary>
    public class PasswordStrengthRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value is string text && text.Length >= 8 && text.Any(char.IsUpper) && text.Any(char.IsLower)
                && text.Any(c => !char.IsLetterOrDigit(c));
        }
    }
}
