/*
 * Builds the Premium ribbon tab, titled from resources, with two views, package first and backup
 * second. Each view is given a caption and an icon pack URI.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using QUAREFEN.Funkspiel.Properties;


    internal class PremiumViewModel : RibbonTabViewModel
    {

        #region Konstruktoren

        public PremiumViewModel()
        {
            DisplayName = Resources.CaptionPremium;

            // The pack URIs expect the images as resources inside the brariZo assembly.
            AddView(Resources.CaptionPackage, "pack://application:,,,/brariZo;component/Resources/Images/package.png", new PackageViewModel());
            AddView(Resources.CaptionBackup, "pack://application:,,,/brariZo;component/Resources/Images/backup.png", new BackupViewModel());
        }

        #endregion

    }

}
