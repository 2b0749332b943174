/*
 * Event handlers for a WPF resource dictionary's text boxes: one selects all text when a box gets
 * focus, and another strips every character that is not a digit, dot or minus sign and writes the
 * cleaned text back.
 */
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;

namespace Autotrack
{
    public partial class SharedDictionary : ResourceDictionary
    {
        private void selectAll_Focus(object sender, RoutedEventArgs e)
        {
            TextBox tBox = (TextBox)sender;
            tBox.SelectAll();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// After a removal the later characters shift left, so i steps back to recheck the same
        /// index. The caret then moves back one place, which fits one typed character: with caret 2
        /// in "1a2", the text becomes "12" and the caret goes to 1.
        /// </summary>
        private void text_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            string text = box.Text;
            int carretIndex = box.CaretIndex;
            bool isOnlyNumbers = true;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                bool bCorrect = char.IsNumber(c) || c == '.' || c == '-';
                if (!bCorrect)
                {
                    isOnlyNumbers = false;
                    text = text.Remove(i, 1);
                    i--;
                }
            }

            if (!isOnlyNumbers)
            {
                box.Text = text;
                box.CaretIndex = carretIndex - 1;
            }
        }
    }
}
