/*
 * Creates a Windows Forms Binding already set up by BindingExtension.Initialize, so callers need
 * not configure it themselves.
 */
namespace System.Windows.Forms
{
    public static class BindingHelper
    {
    #region Methods

        public static Binding Create(string propertyName, object dataSource, string dataMember)
        {
            var bd = new Binding(propertyName, dataSource, dataMember);

            BindingExtension.Initialize(bd);
            return bd;
        }
    #endregion
    }
}
