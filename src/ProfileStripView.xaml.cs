/*
 * Shows a student's profile strip. Student and TextColor are bindable properties, so a host page
 * can bind them. The inner root element binds to the control itself, so its XAML can reach both
 * properties directly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class ProfileStripView : ContentView
    {
        /// <summary>
        /// One-way, default null. The strip shows nothing meaningful until a Student is set.
        /// </summary>
        public static readonly BindableProperty StudentProperty = BindableProperty.Create("Student", typeof(Student), typeof(ProfileStripView), null, BindingMode.OneWay);
        public Student Student
        {
            get { return (Student)GetValue(StudentProperty); }
            set
            {
                SetValue(StudentProperty, value);
            }
        }

        /// <summary>
        /// Defaults to white when the host sets nothing.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(ProfileStripView), Color.White, BindingMode.OneWay);
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        public ProfileStripView()
        {
            InitializeComponent();

            // This overrides the context the root would otherwise inherit from the host, so inner
            // bindings see this control's properties. The control's own BindingContext is left as
            // the host set it.
            this.root.BindingContext = this;
        }
    }
}
