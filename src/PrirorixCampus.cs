/*
 * One campus row, with commands that dial the campus or look it up on a map.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class PrirorixCampus : SelectableModel
    {
        public string CampusName { get; set; }
        public string StreetAddress1 { get; set; }
        public string Province { get; set; }
        public string TelNumber { get; set; }

        /// <summary>
        /// Spaces are stripped, so "012 345 6789" dials 0123456789. A null TelNumber throws when
        /// the command runs.
        /// </summary>
        [JsonIgnore]
        public ICommand OnDialRequest => new Command(() => Device.OpenUri(new Uri("tel:" + TelNumber.Replace(" ", ""))));

        /// <summary>
        /// The street and campus name are URL-escaped into the query, so commas and spaces survive
        /// in the link.
        /// </summary>
        [JsonIgnore]
        public ICommand OnMapRequest => new Command(() => Device.OpenUri(new Uri("geo:0,0?q=" + Uri.EscapeDataString(StreetAddress1 + ", " + CampusName))));
    }
}
