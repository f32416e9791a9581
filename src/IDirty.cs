/*
 * Declares a settable flag that marks an object as having unsaved changes.
 */
namespace FENTARO.StudentApp
{
    public interface IDirty
    {
        bool IsDirty { get; set; }
    }
}
