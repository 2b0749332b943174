namespace System.Windows.Forms
{
    public static class BindingExtension
    {
        #region Methods

        /// <summary>
        /// Updates the data source immediately and writes null to it for empty values
        /// </summary>
        public static void Initialize(this Binding bd)
        {
            // The default mode writes only when the control validates, usually on losing focus.
            bd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            bd.DataSourceNullValue = null;
        }

        #endregion Methods
    }
}
