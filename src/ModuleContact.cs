/*
 * A module's contact row, ordered by ModuleContactDefaultComparer, whose command opens a mail link
 * to the educator.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class ModuleContact : SelectableModel
    {
        public string ModuleCode { get; set; }
        public string ModuleName { get; set; }
        public string NQFLevel { get; set; }
        public string Educator { get; set; }
        public string EmailAddress { get; set; }

        /// <summary>
        /// JsonIgnore keeps the command out of sync payloads. A new Command is built on each read.
        /// </summary>
        [JsonIgnore]
        public ICommand OnEmailRequest => new Command(() => Device.OpenUri(new Uri("mailto:" + EmailAddress)));
    }
}
