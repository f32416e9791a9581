/*
 * A form field value with its validation rules. Validate runs each rule on Value, collects the
 * messages of the rules that fail into Errors, and sets IsValid; each change raises
 * PropertyChanged so bindings update.
 */
using System.Collections.Generic;
using System.Linq;

namespace FENTARO.StudentApp
{
    public class ValidatableObject<T> : BaseViewModel, IValidity
    {
        T value;
        List<string> errors = new List<string>();
        /// <summary>
        /// Starts valid, so the field shows no error before its first Validate.
        /// </summary>
        bool isValid = true;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get { return value; }
            set { SetPropertyChanged(ref this.value, value); }
        }

        public List<string> Errors
        {
            get { return errors; }
            set { SetPropertyChanged(ref errors, value); }
        }

        public bool IsValid
        {
            get { return isValid; }
            set { SetPropertyChanged(ref isValid, value); }
        }

        /// <summary>
        /// Errors takes the message of every rule the value breaks.
        /// </summary>
        public bool Validate()
        {
            // Errors gets a new list on every call, and list equality is by reference, so a change
            // is always raised. With no rules the list is empty and IsValid is true.
            Errors = Validations.Where(rule => !rule.Check(Value)).Select(rule => rule.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }
    }
}
