/*
 * Holds the app's menu entries in one shared observable collection and fills it with a fixed list
 * of pages. UpdateMenuItems clears Items and adds each entry with an id, title, target page type
 * and icon, flagging some with RequireAuth or IsSeparator.
 */
using System.Collections.ObjectModel;
using FENTARO.StudentApp.Pages;
using FENTARO.StudentApp.Pages.Info;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public static class MenuItems
    {
        public static ObservableCollection<HomePageMenuItem> Items {
            get {
                return items;
            }
            // Copies into the existing collection when there is one, so views bound to it see the
            // change; a null value throws in foreach.
            set {
                if (items == null) {
                    items = new ObservableCollection<HomePageMenuItem>();
                } else {
                    items.Clear();
                }
                foreach (var item in value) {
                    items.Add(item);
                }
            }
        }
        /// <summary>
        /// Safe to call repeatedly: the Clear first stops entries doubling. Ids are not positions:
        /// the fourth entry has Id 10. Id 0 matches the default of 0 that Settings.FeaturedMenuItem
        /// notes as Home.
        /// </summary>
        public static void UpdateMenuItems()
        {
            Items.Clear();
            Items.Add(new HomePageMenuItem {
                Id = 0, 
                Title = "Home",
                TargetType = typeof(HomePageDetail),
                Icon = "homew.png"
            });
            Items.Add(new HomePageMenuItem {
                Id = 3, 
                Title = "My Account", 
                TargetType = typeof(AuthenticationChoicePage),
                Icon = "loginw.png",
                IsSeparator = true
            });
            Items.Add(new HomePageMenuItem{
                Id = 5,
                Title = "Campus Locator",
                TargetType = typeof(CollapsibleCampusList),
                Icon = "locatorw.png"
            });
            // RequireAuth is set true only on My Results and Module Contacts.
            Items.Add(new HomePageMenuItem {
                Id = 10, 
                Title = "My Results", 
                TargetType = typeof(MyResults),
                RequireAuth = true,
                Icon = "myresultsw.png"
            });
            Items.Add(new HomePageMenuItem{
                Id = 15,
                Title = "Module Contacts",
                TargetType = typeof(CollapsibleModuleContactsList),
                RequireAuth = true,
                Icon = "educatorw.png",
                IsSeparator = true
            });
            Items.Add(new HomePageMenuItem{
                Id = 17,
                Title = "Competitions",
                TargetType = typeof(CompetitionHomePage),
                RequireAuth = false,
                Icon = "compsw.png"
            });
            Items.Add(new HomePageMenuItem{
                Id = 20,
                Title = "Apply Now!",
                TargetType = typeof(ApplyNow),
                Icon = "applynoww.png"
            });
            Items.Add(new HomePageMenuItem{
                Id = 22,
                Title = "Digital Courses",
                TargetType = typeof(DigitalCourses),
                Icon = "bostoncolw.png"
            });
            Items.Add(new HomePageMenuItem{
                Id = 25,
                Title = "Free Software!",
                TargetType = typeof(FreeSoftware),
                Icon = "freesoftwarew.png"
            });
            Items.Add(new HomePageMenuItem{
                Id = 30,
                Title = "Prirorix Radio",
                TargetType = typeof(PrirorixRadio),
                Icon = "bostonradiow.png"
            });
        }
        /// <summary>
        /// Public and initialised when the type loads, so Items is non-null unless this field is
        /// set to null directly.
        /// </summary>
        public static ObservableCollection<HomePageMenuItem> items = new ObservableCollection<HomePageMenuItem> ();
    }
}
