namespace MyUtilities.Forms.ComboBox2Types
{
    /// <summary>
    /// Combobox2 Combined display item containing the hidden value and actual value text (first column of the cell) + the description
    /// </summary>
    public class ComboBoxDisplayItem
    {
        /// <summary>
        /// Value is what SelectedValue returns and matches against; ValueText is shown in the first
        /// column and in the closed box.
        /// </summary>
        public object Value { get; set; }
        public string ValueText { get; set; }
        public string ValueDescription { get; set; }
        public ComboBoxDisplayItem(object value, string text, string description)
        {
            Value = value;
            ValueText = text;
            ValueDescription = description;
        }
        /// <summary>
        /// A string value doubles as its own display text.
        /// </summary>
        public ComboBoxDisplayItem(string value, string description) : this(value, value, description) { }

    }
}
