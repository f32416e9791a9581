/*
 * Authenticates a student by verifying a stored token or, if that fails, by showing a password
 * form whose button checks the entered credentials through the view model. Both paths raise
 * OnComplete or OnFail, whose page handlers resolve one shared TaskCompletionSource that
 * AttemptToAuthenticateStudent awaits.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public partial class CustomAuthenticationPage : CustomAuthenticationPageXaml
    {
        public event EventHandler OnFail;
        public event EventHandler OnComplete;

        /// <summary>
        /// Resolves only once, so later calls to TrySetResult are ignored and repeat calls to
        /// AttemptToAuthenticateStudent return the first outcome.
        /// </summary>
        readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

        public CustomAuthenticationPage()
        {
            Initialize();
        }

        protected override void Initialize()
        {
            InitializeComponent();
            Title = "Authenticating";
            OnComplete += CustomAuthenticationPage_OnComplete;
            OnFail += CustomAuthenticationPage_OnFail;

            btnAuthenticate.Clicked += async ( sender, e ) =>
            {
                if ( await ViewModel.Authenticate( tbUsername.Text, tbPassword.Text ) )
                    OnComplete?.Invoke( this, new EventArgs() );
                else
                    OnFail?.Invoke( this, new EventArgs() );
            };
        }

        private void CustomAuthenticationPage_OnFail( object sender, EventArgs e )
        {
            tcs.TrySetResult( false );
        }

        private void CustomAuthenticationPage_OnComplete( object sender, EventArgs e )
        {
            tcs.TrySetResult( true );
        }

        public async Task<bool> AttemptToAuthenticateStudent( bool force = false )
        {
            // The password form appears only when token verification fails.
            if ( !await ViewModel.VerifyAuthToken() )
            {
                imgPics.IsVisible = false;
                slPasswordRequired.IsVisible = true;
            }
            else
                OnComplete?.Invoke( this, new EventArgs() );

            // On the password path, this waits until a button click raises OnComplete or OnFail.
            return await tcs.Task;
        }
    }

    public class CustomAuthenticationPageXaml : BaseContentPage<CustomAuthenticationViewModel> { }
}
