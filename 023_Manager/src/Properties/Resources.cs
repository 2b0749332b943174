namespace Manager.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The images of the activation dialog (Resources.resx; blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Manager.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap active_green_2
        {
            get { return (Bitmap)ResourceManager.GetObject("active_green_2", null); }
        }

        internal static Bitmap error
        {
            get { return (Bitmap)ResourceManager.GetObject("error", null); }
        }

        internal static Bitmap inactive
        {
            get { return (Bitmap)ResourceManager.GetObject("inactive", null); }
        }

        internal static Bitmap warning
        {
            get { return (Bitmap)ResourceManager.GetObject("warning", null); }
        }
    }
}
