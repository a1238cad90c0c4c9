/*
 * Declares DMEBigViewModel as a DMEViewModel subclass with only a parameterless constructor.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class DMEBigViewModel : DMEViewModel
    {
        #region Constructors

        public DMEBigViewModel()
        {
        }

        #endregion Constructors
    }
}
