using System;
using System.ComponentModel;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class ModuleContact : BaseModel, INotifyPropertyChanged
    {
        public string ModuleCode { get; set; }
        public string ModuleName { get; set; }
        public string NQFLevel { get; set; }
        public string Educator { get; set; }
        public string EmailAddress { get; set; }

        bool selected;
        [JsonIgnore]
        public bool isSelected
        {
            get { return selected; }
            set
            {
                selected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(isSelected)));
            }
        }

        [JsonIgnore]
        public ICommand OnEmailRequest => new Command(() => Device.OpenUri(new Uri("mailto:" + EmailAddress)));

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
