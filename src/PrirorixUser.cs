/*
 * Sign-up data in two forms: each input as a ValidatableObject that the form binds and validates,
 * and a copy of the plain values to send to the backend.
 */
namespace FENTARO.StudentApp
{
    /// <summary>
    /// The sign-up form, one validatable field per input.
    /// </summary>
    public class PrirorixUser
    {
        public ValidatableObject<string> Username { get; set; }
        public ValidatableObject<string> Password { get; set; }
        public ValidatableObject<string> ConfirmPassword { get; set; }
        public ValidatableObject<string> FirstName { get; set; }
        public ValidatableObject<string> LastName { get; set; }
        public ValidatableObject<string> CellNumber { get; set; }
        public ValidatableObject<string> School { get; set; }
    }

    /// <summary>
    /// The plain values of the form as the backend's account endpoint takes them.
    /// </summary>
    public class PrirorixAccountCreationUser
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CellNumber { get; set; }
        public string School { get; set; }

        /// <summary>
        /// Each field object must be set, because every .Value is read without a null check.
        /// ConfirmPassword is not copied, so only the other six values reach the backend.
        /// </summary>
        public PrirorixAccountCreationUser(PrirorixUser user)
        {
            Username = user.Username.Value;
            Password = user.Password.Value;
            FirstName = user.FirstName.Value;
            LastName = user.LastName.Value;
            CellNumber = user.CellNumber.Value;
            School = user.School.Value;
        }
    }
}
