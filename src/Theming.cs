/*
 * Holds per-instance used league colours and a static available list, which every constructor call
 * resets to the nine names.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class Theming
    {
        public Dictionary<string, string> UsedLeagueColors { get; set; } = new Dictionary<string,string>();
        public static List<string> AvailableLeagueColors { get; set; }
        public Theming () {
            AvailableLeagueColors = new List<string>() { "red", "green", "blue", "pink", "teal", "asphalt", "yellow", "purple", "orange" };
        }
    }
}
