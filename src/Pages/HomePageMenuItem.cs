/*
 * Describes a home menu entry. The constructor sets TargetType to HomePageDetail, so an item that
 * never sets TargetType still points to that page.
 */
using System;

using Xamarin.Forms;

namespace FENTARO.StudentApp.Pages
{
    public class HomePageMenuItem
    {
        public HomePageMenuItem()
        {
            TargetType = typeof(HomePageDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }

        public Type TargetType { get; set; }
		public bool RequireAuth { get; set; }
        public string Icon { get; set; }
        public bool IsSeparator { get; set; }
    }
}
