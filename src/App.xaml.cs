using System;
using System.Linq;
using FENTARO.StudentApp.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static App Instance { get; private set; }

        /// <summary>
        /// Pause before a page's entrance animation, in milliseconds.
        /// </summary>
        public static int DelaySpeed = 300;

        /// <summary>
        /// Length of the pages' animations, in milliseconds.
        /// </summary>
        public static uint AnimationSpeed = 250;

        Student currentStudent;
        public Student CurrentStudent
        {
            get => currentStudent;
            set
            {
                currentStudent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// How HomePage handles Back: default handling and 'handled' while the detail stack can go
        /// back; neither at its root, so the platform closes the app.
        /// </summary>
        public Tuple<bool, bool> DoBack
        {
            get
            {
                var canGoBack = ((MainPage as MasterDetailPage)?.Detail as NavigationPage)?.Navigation.NavigationStack.Count > 1;
                return Tuple.Create(canGoBack, canGoBack);
            }
        }

        public App()
        {
            Instance = this;
            InitializeComponent();

            MenuItems.UpdateMenuItems();
            MainPage = new HomePage();
        }

        protected override void OnStart()
        {
            MessagingCenter.Subscribe<object, Exception>(this, Messages.ExceptionOccurred, (sender, ex) => ex.Message.ToToast(ToastNotificationType.Error));

            var updateSettings = APIService.Instance.UpdateAppSettings();
            updateSettings.ContinueWith(t => Device.BeginInvokeOnMainThread(OpenFeaturedMenuItem));
            updateSettings.Start();

            RestoreSignIn();
        }

        /// <summary>
        /// Brings back a stored college or Facebook sign-in: the client's user and, once the
        /// backend answers, the current student. With the backend down the student stays unknown.
        /// </summary>
        async void RestoreSignIn()
        {
            if (string.IsNullOrEmpty(Settings.AzureUserId) || string.IsNullOrEmpty(Settings.AzureAuthToken))
            {
                return;
            }

            PageAuthentication.RestoreStoredUser();

            try
            {
                var findStudent = AzureService.Instance.StudentManager.GetStudentsByAuthenticationId(Settings.AzureUserId);
                findStudent.Start();
                CurrentStudent = await findStudent;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the menu item the backend features, unless that is Home.
        /// </summary>
        void OpenFeaturedMenuItem()
        {
            var item = MenuItems.Items.FirstOrDefault(x => x.Id == Settings.FeaturedMenuItem);
            if (item != null && item.TargetType != typeof(HomePageDetail))
            {
                ((HomePageMaster)((MasterDetailPage)MainPage).Master).ListView.SelectedItem = item;
            }
        }
    }
}
