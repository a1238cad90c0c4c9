/*
 * Declares DMETabletViewModel as a DMEViewModel subclass with only a parameterless constructor.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class DMETabletViewModel : DMEViewModel
    {
        #region Constructors

        public DMETabletViewModel()
        {
        }

        #endregion Constructors
    }
}
