/*
 * Static entry points build a MainForm with its MainFormController and show it, modal or modeless.
 * If an identification is given, it is loaded first. The controller is told whether extra data was
 * supplied. DamageCalculatorFacadeData carries status objects, and DamageClassColors holds one
 * fill colour per damage class.
 */
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZustandsDataLoad
{
    public class DamageCalculatorFacade
    {
        public static void RunCalculationsModal(Isybau2015.Identifikation ident, DamageCalculatorFacadeData data)
        {
            MyLog.MyTraceSource.Current.TraceInformation("DamageFacade enter");
            var mainForm = new MainForm();
            // The second argument is only whether data is non-null, not the data itself.
            var mainController = new MainFormController(mainForm, data != null);

            if (ident != null)
                mainController.LoadIdentifikation(ident, "", data);

            // ShowDialog blocks until the form closes, so the exit trace follows the user's
            // session.
            mainForm.ShowDialog();
            MyLog.MyTraceSource.Current.TraceInformation("DamageFacade exit");
        }

        /// <summary>
        /// Show returns at once with parentForm as owner. The caller gets the form through f and
        /// the controller as IDamageCalculator to drive it while it stays open.
        /// </summary>
        public static IDamageCalculator RunCalculationsModeless(Isybau2015.Identifikation ident, DamageCalculatorFacadeData data, Form parentForm, out Form f)
        {
            MyLog.MyTraceSource.Current.TraceInformation("DamageFacade modeless enter");
            var mainForm = new MainForm();
            var mainController = new MainFormController(mainForm, data != null);

            if (ident != null)
                mainController.LoadIdentifikation(ident, "", data);

            mainForm.FormClosed += (_, __) => MyLog.MyTraceSource.Current.TraceInformation("Damage form closed.");
            mainForm.Show(parentForm);
            f = mainForm;
            return mainController;
        }
    }

    public class DamageCalculatorFacadeData
    {
        public IEnumerable<InspizierteAbwassertechnischeAnlagen> StatusObjects { get; set; }
    }

    public class DamageClassColors
    {
        public static Color DamageClassNotSet = Color.White;
        public static Color DamageClass0 = Color.LightGray;
        /// <summary>
        /// Classes 1 and 3 use alpha 120 of 255, so they are partly transparent.
        /// </summary>
        public static Color DamageClass1 = Color.FromArgb(120, 112, 183, 122);
        public static Color DamageClass2 = Color.PowderBlue;
        public static Color DamageClass3 = Color.FromArgb(120, 124, 101, 170);
        public static Color DamageClass4 = Color.Orange;
        public static Color DamageClass5 = Color.Red;
    }
}
