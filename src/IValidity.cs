/*
 * Declares a settable flag telling whether an object currently passes its validation.
 */
namespace FENTARO.StudentApp
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
