/*
 * Checks MessageBox.Show through the MessageBoxViewModel.Instance singleton: how the caption is
 * chosen, what the OK command does, and whether the OK callback can open a new box.
 */
using QUAREFEN.Funkspiel.ViewModel;
using Xunit;

namespace QUAREFEN.Funkspiel.Tests
{
    public class MessageBoxTests
    {
        /// <summary>
        /// With no caption the text is used, cut to its first 25 characters plus "..." when longer:
        /// "Ein Text mit mehr als fün" is exactly 25 characters.
        /// </summary>
        [Theory]
        [InlineData("Text", "Titel", "Titel")]
        [InlineData("Kurzer Text", null, "Kurzer Text")]
        [InlineData("Ein Text mit mehr als fünfundzwanzig Zeichen", null, "Ein Text mit mehr als fün...")]
        public void CaptionFallsBackToTheText(string text, string caption, string expected)
        {
            MessageBox.Show(text, caption);

            Assert.Equal(expected, MessageBoxViewModel.Instance.Caption);
        }

        [Fact]
        public void OkRunsTheCallbackAndClosesTheBox()
        {
            var called = false;
            MessageBox.Show("Text", "Titel", MessageBoxIcon.Warning, () => called = true);

            MessageBoxViewModel.Instance.OkCommand.Execute(null);

            Assert.True(called);
            Assert.Null(MessageBoxViewModel.Instance.Message);
        }

        [Fact]
        public void AMessageShownFromTheOkCallbackStays()
        {
            // The callback opens a second box; closing the first must not clear it, so its text is
            // still there afterwards.
            MessageBox.Show("Löschen?", "Frage", MessageBoxIcon.Warning, () => MessageBox.Show("Gelöscht"));

            MessageBoxViewModel.Instance.OkCommand.Execute(null);

            Assert.Equal("Gelöscht", MessageBoxViewModel.Instance.Message.Text);
        }
    }
}
