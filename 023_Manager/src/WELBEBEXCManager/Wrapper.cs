/*
 * Wraps one module object behind a single lazily created instance that callers reach through
 * Instance, exposing its activation queries and the activation dialog. IsModuleActivated may open
 * the dialog before it checks the version and then the module.
 */
using Manager;
using Interop;
using Interop.Module;

namespace WELBEBEXCManager
{
    class Wrapper
    {
        private static Wrapper instance;
        private WELBEBEXCModuleClass test;
        /// <summary>
        /// Holds the same object as test, typed as the interface that every call below goes
        /// through.
        /// </summary>
        private I123CADCModule com;

        public static Wrapper Instance
        {
            get
            {
                if ( instance == null )
                    instance = new Wrapper();

                return instance;
            }
        }

        private Wrapper()
        {
            test = new WELBEBEXCModuleClass();
            com = test;
        }

        public int IsModuleActivated( int version, int module )
        {
            int state = 0;

            // if product is not activated, show activation dialog to activate product
            if( com.Act() == 0 )
            {
                // Runs only when Act returns 0. The dialog is shown with false, unlike in
                // ShowActivationDialog, and the version check below still runs afterwards.
                Manager.ActivationView view = new Manager.ActivationView();
                Manager.ActivationController controller = new Manager.ActivationController( version );
                controller.Display( view, false );
            }

            int resVer = com.ActVer( version );
            // ActVer 0 gives state 1, 1 gives 3, and 2 defers to the module check. Any other value
            // leaves state at 0.
            switch( resVer)
            {
                case 0:
                    state = 1;
                    break;
                case 1:
                    state = 3;
                    break;
                case 2:
                    int resMod = com.MAct( module );
                    if ( resMod == 0 )
                        state = 2;      //module is not activated.
                    else
                        state = 0;      //module is deactivated.
                    
                    break;
            }

            return state;
        }

        public void ShowActivationDialog( int version )
        {
            Manager.ActivationView view = new Manager.ActivationView();
            Manager.ActivationController controller = new Manager.ActivationController( version );
            controller.Display( view, true );
        }

        public int GetCurrentVersion()
        {
            return com.CurVer();
        }
    }
}
