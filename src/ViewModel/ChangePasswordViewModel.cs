/*
 * Drives a change-password dialog for one UserViewModel. Two text properties hold the password and
 * its repetition, and each change sets a valid or invalid icon next to them. ChangeCommand checks
 * both, writes the password to the user and saves, then clears the fields and asks the workspace
 * to close. The icon images are loaded through the dispatcher, so until that has run the icon
 * properties receive null.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{

    class ChangePasswordViewModel : WorkspaceViewModel
    {

        #region Konstruktoren

        public ChangePasswordViewModel(UserViewModel user)
        {
            this.user = user;
            ChangeCommand = new Command(p => ChangeAndClose());

            GlobalDispatcher.InvokeIfRequired(Initialize);
        }

        #endregion

        #region Eigenschaften

        private String password;
        public String Password
        {
            get { return this.password; }
            set
            {
                if (this.password == value)
                    return;

                this.password = value;

                // An empty password shows the invalid icon. After notifying, the repetition is
                // rechecked, because whether it matches depends on this value.
                if (String.IsNullOrEmpty(value))
                    this.PasswordIcon = this.InvalidImageSource;
                else
                    this.PasswordIcon = this.ValidImageSource;

                OnPropertyChanged("Password");
                CheckPasswordCheck();
            }
        }

        public ImageSource PasswordIcon
        {
            get { return this.passwordIcon; }
            set
            {
                if (this.passwordIcon == value)
                    return;

                this.passwordIcon = value;

                OnPropertyChanged("PasswordIcon");
            }
        }

        private String passwordCheck;
        public String PasswordCheck
        {
            get { return this.passwordCheck; }
            set
            {
                if (this.passwordCheck == value)
                    return;

                this.passwordCheck = value;

                CheckPasswordCheck();

                OnPropertyChanged("PasswordCheck");
            }
        }

        public ImageSource PasswordCheckIcon
        {
            get { return this.passwordCheckIcon; }
            set
            {
                if (this.passwordCheckIcon == value)
                    return;

                this.passwordCheckIcon = value;

                OnPropertyChanged("PasswordCheckIcon");
            }
        }

        public Command ChangeCommand { get; private set; }

        private String error;
        public String Error
        {
            get { return this.error; }
            set
            {
                if (this.error == value)
                    return;

                this.error = value;

                OnPropertyChanged("Error");
            }
        }



        #endregion

        /// <summary>
        /// An empty repetition clears its icon. Otherwise the icon is valid only on an exact,
        /// case-sensitive match with Password, so "abc" against "abc" is valid and "Abc" against
        /// "abc" is invalid.
        /// </summary>
        private void CheckPasswordCheck()
        {
            if (string.IsNullOrEmpty(PasswordCheck))
                PasswordCheckIcon = null;

            else if (PasswordCheck.Equals(Password))
                PasswordCheckIcon = this.ValidImageSource;
            else
                PasswordCheckIcon = this.InvalidImageSource;
        }

        private void ChangeAndClose()
        {
            // An empty password stops here with an error, even when the repetition is empty too.
            if (String.IsNullOrEmpty(this.Password))
            {
                this.Error = Resources.EmptyPassword;
                return;
            }

            if(this.Password.Equals(this.PasswordCheck))
            {
                // The flag is cleared before Save, so the end of the forced password change is
                // stored together with the new password.
                this.user.Password = this.Password;
                this.user.HaveToChangePassword = false;
                this.user.Save();

                // The chained assignment sets PasswordCheck first, which clears its icon. It then
                // sets Password, which shows the invalid icon for the now empty field.
                this.Password = this.PasswordCheck = null;
                OnRequestClose();
            }
            else
                this.Error = Resources.InvalidPasswordCheck;
        }

        #region Felder

        private readonly UserViewModel user;

        #endregion

        #region Icons
        /// <summary>
        /// Called through GlobalDispatcher.InvokeIfRequired from the constructor, so the bitmaps
        /// are created on the dispatcher thread.
        /// </summary>
        private void Initialize()
        {
            this.ValidImageSource = new BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/valid.png"));
            this.InvalidImageSource = new BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/invalid.png"));
        }

        private ImageSource ValidImageSource, InvalidImageSource;
        private ImageSource passwordIcon;
        private ImageSource passwordCheckIcon;

        #endregion

    }
}
