/*
 * A small labelled box for results, exposing Text, BoxColor and TextColor as one-way bindable
 * properties. Each property has a default of null. The two colors are typed as strings rather than
 * Color.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class ResultsLabel : ContentView
    {
        /// <summary>
        /// With a null default, the label stays empty until a value is bound or set.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(ResultsLabel), null, BindingMode.OneWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// This is held as a string, unlike ProfileStripView.TextColor, which is a Color with a
        /// white default.
        /// </summary>
        public static readonly BindableProperty BoxColorProperty = BindableProperty.Create("BoxColor", typeof(string), typeof(ResultsLabel), null, BindingMode.OneWay);
        public string BoxColor
        {
            get { return (string)GetValue(BoxColorProperty); }
            set
            {
                SetValue(BoxColorProperty, value);
            }
        }

        /// <summary>
        /// This is also a string with a null default, so no text color applies until one is
        /// supplied.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(string), typeof(ResultsLabel), null, BindingMode.OneWay);
        public string TextColor
        {
            get { return (string)GetValue(TextColorProperty); }
            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        public ResultsLabel()
        {
            InitializeComponent();
        }
    }
}
