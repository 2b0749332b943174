/*
 * Dialog that lists the networks stored by a DwgDataManager and highlights the selected one in the
 * drawing as the selection changes. The first network is preselected on load. Closing by OK or
 * double-click keeps the choice; any other close resets SelectedData to null, which lets the
 * caller tell a cancel from a choice. Deletion is delegated to DeleteNetwork subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NetworkHighlights;
using BrameFen.CADModels.Views;
using System.Windows.Controls;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.Views
{
    /// <summary>
    /// Логика взаимодействия для SelectNetwork.xaml
    /// </summary>
    public partial class SelectNetwork : Window, INotifyPropertyChanged
    {
        DwgDataManager mgr;
        HighlightNetwork highlight;

        public event PropertyChangedEventHandler PropertyChanged;
        public IEnumerable<NetworkData> Networks
        {
            get => mgr.NetworksInfo;
        }
        NetworkData _selectedData;
        public NetworkData SelectedData
        {
            get => _selectedData;
            // A non-null value highlights that network by Id; null erases the current highlight.
            set
            {
                _selectedData = value;
                if (value != null)
                    highlight.Highlight(value.Id);
                else
                    highlight.EraseCurrent();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedData)));
            }
        }

        /// <summary>
        /// True until OK or double-click, so closing from the title bar counts as a cancel.
        /// </summary>
        bool userCanceled = true;

        internal SelectNetwork(DwgDataManager manager)
        {
            InitializeComponent();
            mgr = manager;
            highlight = new HighlightNetwork(mgr);

            this.Loaded += SelectNetwork_Loaded;
            
            DataContext = this;
            this.Closing += SelectNetwork_Closing;
        }

        private void SelectNetwork_Loaded(object sender, RoutedEventArgs e)
        {
            SelectedData = Networks.FirstOrDefault();
        }

        /// <summary>
        /// Releases the highlighter on every close, and clears the selection when the dialog was
        /// canceled.
        /// </summary>
        private void SelectNetwork_Closing(object sender, CancelEventArgs e)
        {
            highlight.Dispose();
            if (userCanceled)
                SelectedData = null;
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            userCanceled = false;
            Close();
        }

        private void network_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            userCanceled = false;
            Close();
        }

        /// <summary>
        /// Lets the user pick an entity in the drawing and selects the network the manager reports
        /// for it. If the manager returns null, the highlight is erased.
        /// </summary>
        private void entitySelect_Click(object sender, RoutedEventArgs e)
        {
            NetworkData selected = mgr.GetNetworkForEntity();
            SelectedData = selected;
            listBox.Focus();

        }

        public event Action<NetworkData> DeleteNetwork;
        /// <summary>
        /// Raised only when a network is selected. The list itself is not changed here.
        /// </summary>
        private void deleteNetwork_Click(object sender, RoutedEventArgs e)
        {
            if(SelectedData != null)
                DeleteNetwork?.Invoke(SelectedData);
            this.DataContext = this.DataContext;
        }
    }
}
