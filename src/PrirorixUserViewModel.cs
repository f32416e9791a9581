/*
 * Backs an account sign-up form: the constructor creates each field of User and attaches
 * validation rules, and both commands run the same whole-form check. Validate combines the field
 * rules with a hand-written confirm-password match and publishes the result through IsValid.
 * CreateAccount posts the form as JSON to the backend's account endpoint and returns an error
 * message, or an empty string on success, while Status reports progress. The constructor has to
 * run before either of the other two methods, because they read the fields it creates.
 */
using Microsoft.CSharp;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace FENTARO.StudentApp
{
    public class PrirorixUserViewModel : BaseViewModel
    {
        PrirorixUser _user;
        string _status;
        bool _isValid;
      
        /// <summary>
        /// The setter assigns without raising a change notification, unlike Status and IsValid.
        /// </summary>
        public PrirorixUser User
        {
            get { return _user; }
            set
            {
                _user = value;
            }

        }

        public string Status
        {
            get { return _status; }
            set
            {
                SetPropertyChanged(ref _status, value);
            }
        }

        public ICommand ValidateUserNameCommand
        {
            // Each read returns a new Command, and it runs the full-form Validate rather than a
            // username-only check.
            get { return new Command(() => Validate()); }
        }

        public ICommand ValidatePasswordCommand
        {
            get { return new Command(() => Validate()); }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { SetPropertyChanged(ref _isValid, value); }
        }

        public PrirorixUserViewModel()
        {
            User = new PrirorixUser()
            {
                CellNumber = new ValidatableObject<string>(),
                ConfirmPassword = new ValidatableObject<string>(),
                Password = new ValidatableObject<string>(),
                School = new ValidatableObject<string>(),
                Username = new ValidatableObject<string>(),
                FirstName = new ValidatableObject<string>(),
                LastName = new ValidatableObject<string>()
            };
            // Username gets two rules, not-empty followed by email format.
            User.Username.Validations.Add(
                new IsNotNullOrEmptyRule<string>
                {
                    ValidationMessage = "An email address is required."
                });

            User.FirstName.Validations.Add(
             new IsNotNullOrEmptyRule<string>
             {
                 ValidationMessage = "Firstname is required."
             });

            User.LastName.Validations.Add(
             new IsNotNullOrEmptyRule<string>
             {
                 ValidationMessage = "Lastname is required."
             });

            User.Username.Validations.Add(
                new EmailRule<string>
                {
                    ValidationMessage = "Please enter a valid email address."
                });

            // Only Password gets a strength rule. CellNumber, School and ConfirmPassword get none
            // here, and ConfirmPassword is checked by hand in Validate.
            User.Password.Validations.Add(
             new PasswordStrengthRule<string>()
             {
                 ValidationMessage = "Password must be stronger: 8 characters with upper, lower and special characters."
             }
            );
        }

        /// <summary>
        /// Returns an empty string on success and a user-facing message otherwise. The connectivity
        /// check returns before Busy or Status are touched.
        /// </summary>
        public async Task<string> CreateAccount()
        {
            string error = "";
            if (!CrossConnectivity.Current.IsConnected)
            {
                return "Please connect to the internet before creating your account.";
            }

            // Busy is disposed when this block ends, including after an exception caught inside
            // it.
            using (new Busy(this))
            {
                try
                {
                    Status = "Creating Account";

                    using (var client = new HttpClient())
                    {
                        // The form is copied into PrirorixAccountCreationUser, which is the shape
                        // serialized into the request body.
                        HttpContent content = new StringContent(JsonConvert.SerializeObject(new PrirorixAccountCreationUser(User)),
                                                              Encoding.UTF8, "application/json");

                        // The path is appended directly to Keys.AzureDomain, so that value needs a
                        // trailing slash for the request to reach .auth/account.
                        var httpResult = await client.PostAsync(new Uri(Keys.AzureDomain + ".auth/account"),
                                                              content);
                        var body = await httpResult.Content.ReadAsStringAsync();
                        if (!httpResult.IsSuccessStatusCode)
                        {
                            // Only a 400 response whose body contains "message" in any letter case
                            // is parsed, and its Message member becomes the returned error. Every
                            // other failure status gets the generic message.
                            if (httpResult.StatusCode == System.Net.HttpStatusCode.BadRequest && body.ToLower().Contains("message"))
                            {
                                dynamic o = JsonConvert.DeserializeObject(body);
                                error = o.Message;
                            }
                            else
                            {
                                error = "Something went wrong, please try again.";
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception lands here, including network failures and a 400 body that
                    // fails to parse.
                    error = "Something went wrong, please try again.";
                }
                // Set after both success and failure, so Done does not mean the account was
                // created.
                Status = "Done";
            }
            return error;
        }

        public bool Validate()
        {
            // A field passes only if its value is non-empty and its rules hold. Because &&
            // short-circuits, once a field fails the later fields' Validate is not called: an
            // empty Username leaves the FirstName, LastName and Password errors unrefreshed.
            bool isValid = !string.IsNullOrEmpty(User.Username.Value) && User.Username.Validate();
            isValid = isValid && (!string.IsNullOrEmpty(User.FirstName.Value) && User.FirstName.Validate());
            isValid = isValid && (!string.IsNullOrEmpty(User.LastName.Value) && User.LastName.Validate());
            isValid = isValid && (!string.IsNullOrEmpty(User.Password.Value) && User.Password.Validate());

            // An empty confirmation makes the form invalid but leaves its previous error list in
            // place.
            if (!string.IsNullOrEmpty(User.ConfirmPassword.Value))
            {
                if (User.ConfirmPassword.Value != User.Password.Value)
                {
                    isValid = false;
                    User.ConfirmPassword.Errors = new List<string>()
                    {
                         "Passwords do not match."
                    };
                }
                else
                {
                    User.ConfirmPassword.Errors = new List<string>();
                }
            }
            else
            {
                isValid = false;
            }
            // Assigned through the property so that bound views receive the change notification.
            IsValid = isValid;

            return IsValid;
        }

    }

}
