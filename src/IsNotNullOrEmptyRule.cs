/*
 * Validation rule that passes only string values containing at least one non-whitespace character.
 */
namespace FENTARO.StudentApp
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            // A non-string T casts to null here, so every non-string value fails, as do empty or
            // whitespace-only strings.
            var str = value as string;
            return !string.IsNullOrWhiteSpace(str);
        }
    }
}
