/*
 * Decides whether the signed-in user may use the right named by the converter parameter, and
 * returns a boolean for bindings. The user is read once from the AuthenticationService and cached
 * in a static field, so every instance of the converter checks against that one user.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.View.Converter
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    class OwnRightToBoolConverter : IValueConverter
    {

        #region Felder

        private static User _user;

        #endregion

        #region Eigenschaften

        /// <summary>
        /// After the first call, the cached reference is returned without asking the service again.
        /// </summary>
        private static User User
        { get { return _user ?? (_user = ServiceFactory.Get<AuthenticationService>().Authentication.User); } }

        #endregion

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is String))
                return false;

            Right currentRight;
            if (!Enum.TryParse(parameter as String, out currentRight))
                return false;


            // ChangePassword is decided apart from the other rights, and holding it does not
            // count. Only an id of 2 or less or the AllowToChangeEveryPassword right grants it, so
            // id 5 with just ChangePassword gets false.
            if (currentRight == Right.ChangePassword)
            {
                return User.Id <= 2 || User.Rights.Contains(Right.AllowToChangeEveryPassword);
            }
            return User.Rights.Contains(currentRight) || User.Id <= 2 || User.Rights.Contains(Right.AllowToChangeEveryPassword);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion


    }
}
