namespace Alvolor.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The images of the road width dialog (Resources.resx; blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on the first access and reused afterwards. The base name must match the
                // embedded resources' name, or every GetObject call fails.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Alvolor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap _talnorio_logo
        {
            // A null culture means the current UI culture. A missing name returns null, so the
            // property is then null.
            get { return (Bitmap)ResourceManager.GetObject("_talnorio_logo", null); }
        }

        internal static Bitmap form_small
        {
            get { return (Bitmap)ResourceManager.GetObject("form_small", null); }
        }

        internal static Bitmap form_big
        {
            get { return (Bitmap)ResourceManager.GetObject("form_big", null); }
        }

        internal static Bitmap form_circle
        {
            get { return (Bitmap)ResourceManager.GetObject("form_circle", null); }
        }
    }
}
