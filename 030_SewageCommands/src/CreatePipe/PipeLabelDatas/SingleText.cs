/*
 * Holds one piece of label text in two variants, with and without a minus, and which of them is
 * currently chosen. The longer variant is selected at construction, and UseShorterText and
 * UseLongerText switch between the two. AllowLineBreak is set once by the constructor.
 */
namespace SewageCommands.CreatePipe.PipeLabelDatas
{
    class SingleText
    {
        #region PROPERTIES

        public bool AllowLineBreak { get; private set; } = true;

        public string SelectedText { get; private set; }

        private string TextIncludeMinus { get; set; }
        private string TextExcludeMinus { get; set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public SingleText(string text, bool allowBreak = true)
        {            
            // With a single text both variants are the same string, so switching has no visible
            // effect.
            SelectedText = TextIncludeMinus = TextExcludeMinus = text;
            AllowLineBreak = allowBreak;
        }

        public SingleText(string textWithoutMinus, string textWithMinus, bool allowBreak = true)
        {
            TextIncludeMinus = textWithMinus;
            TextExcludeMinus = textWithoutMinus;
            SelectedText = TextIncludeMinus;
            AllowLineBreak = allowBreak;
        }

        #endregion CONSTRUCTORS

        #region METHODS

        public void UseShorterText()
        {
            SelectedText = TextExcludeMinus;
        }

        #endregion METHODS

        #region METHODS

        public void UseLongerText()
        {
            SelectedText = TextIncludeMinus;
        }

        #endregion METHODS

    }
}
