using System;
using System.ComponentModel;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class PrirorixCampus : BaseModel, INotifyPropertyChanged
    {
        public string CampusName { get; set; }
        public string StreetAddress1 { get; set; }
        public string Province { get; set; }
        public string TelNumber { get; set; }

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
        public ICommand OnDialRequest => new Command(() => Device.OpenUri(new Uri("tel:" + TelNumber.Replace(" ", ""))));

        [JsonIgnore]
        public ICommand OnMapRequest => new Command(() => Device.OpenUri(new Uri("geo:0,0?q=" + Uri.EscapeDataString(StreetAddress1 + ", " + CampusName))));

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
