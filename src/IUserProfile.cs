/*
 * Declares the signed-in user's id, name, email and student number as settable values.
 */
namespace FENTARO.StudentApp
{
    public interface IUserProfile
    {
        string Id { get; set; }

        string Name { get; set; }

        string Email { get; set; }

        string StudentNo { get; set; }
    }
}
