/*
 * Keeps one shared, lazily built set of drawing options for sewage labels: text order, arrow
 * color, arrow placement and angle display. The first read of Instance builds it with defaults and
 * then loads saved label data into its text order, so every later read sees that loaded state.
 */
using CadPlugin.Sewage.Persistence;
using CadPlugin.Sewage.Plannings;
using System.Drawing;

namespace CadPlugin.Sewage.Create.AdditionalSettings
{
    class AdditionalSettings
    {
        private static AdditionalSettings __Instance;
        internal TextDisplayOrdered TextOrder { get; private set; }
        internal Color ArrowColor { get; set; }
        internal bool DrawArrowOnPipe { get; set; }
        internal bool DrawArrowInText { get; set; }
        internal bool ShowAngle { get; set; }

        public static AdditionalSettings Instance
        {
            get
            {
                if (__Instance == null)
                {
                    __Instance = new AdditionalSettings();
                    DataPersistence.LoadLabels(__Instance.TextOrder);
                }

                return __Instance;
            }
        }

        public static Color DefaultTextColor = Color.Black;

        AdditionalSettings()
        {
            this.TextOrder = new TextDisplayOrdered();
            // Color is a struct, so this copies the current default; changing DefaultTextColor
            // later leaves an existing instance's arrow color as it was.
            this.ArrowColor = DefaultTextColor;
            this.ShowAngle = true;
        }
    }
}
