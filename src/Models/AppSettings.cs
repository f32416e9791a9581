/*
 * Holds two app settings: an on/off switch and the number of a featured item.
 */
namespace FENTARO.StudentApp.Models
{
    public class AppSettings
    {
        public bool MEEnabled { get; set; }
        public int FeaturedItem { get; set; }
    }
}
