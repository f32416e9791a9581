/*
 * Declares a generic rule that checks a value and carries a failure message.
 */
namespace FENTARO.StudentApp.Helpers
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
