/*
 * Tracks the selected tab. Select raises Deactivated for the previous tab, then Activated for the
 * new one, and then a tab-specific event, which exists only for Stamm, Zustand and Admin. Selected
 * starts at Tabs.None, so the first Select raises Deactivated(None).
 */
using System;

namespace Inventory.View
{
    public class SelectedTabController
    {
        public enum Tabs { None, Stamm, Zustand, Hydraulik, Bewertung, Sanierung, Liegenschaften, Admin };

        public Tabs Selected { get; private set; }


        public event Action<Tabs> Activated;     // General list of activated tabs
        public event Action<Tabs> Deactivated;     // General list of deactivated tabs
        /// <summary>
        /// The tab-specific events start with an empty delegate, so Select can raise them without a
        /// null check; the general events may be null and are checked in OnActivated and
        /// OnDeactivated.
        /// </summary>
        public event Action ActivatedMain = delegate { };           // Tab = Stamm      This are used to inform individual tab pages that the tab was selected
        public event Action ActivatedStatus = delegate { };         // Tab = Zustand
        public event Action ActivatedAdmin = delegate { };          // Tab = Admin

        public void Select(Tabs tab)
        {
            // Deactivation runs before Selected changes, so handlers still see the old tab;
            // selecting the same tab again raises both events for it.
            OnDeactivated(Selected);
            Selected = tab;
            OnActivated(tab);
            switch (tab)
            {
                case Tabs.None:
                    break;
                case Tabs.Stamm:
                    ActivatedMain();
                    break;
                case Tabs.Zustand:
                    ActivatedStatus();
                    break;
                case Tabs.Hydraulik:
                    break;
                case Tabs.Bewertung:
                    break;
                case Tabs.Sanierung:
                    break;
                case Tabs.Liegenschaften:
                    break;
                case Tabs.Admin:
                    ActivatedAdmin();
                    break;
                default:
                    break;
            }
        }

        private void OnActivated(Tabs t) { if (Activated != null) Activated(t); }
        private void OnDeactivated(Tabs t) { if (Deactivated != null) Deactivated(t); }

        public void Subscribe(Action a, Tabs t)
        {
        }
    }
}
