/*
 * A WPF ribbon window that shows a sewage network in a main grid and a connection grid, and keeps
 * the view model's selection state in step with what the user picks. Initialize must supply the
 * view model and the network before any grid event fires, because the handlers read both without
 * null checks. Picking a main row classifies it as a shaft or a pipe by its row position. The
 * network is then asked for the connecting pipes, and each one is wrapped as a [start shaft, pipe]
 * path for the combo box, whose change handler fills the connection grid. Ribbon selections are
 * relayed through hidden buttons' commands, and picking a network from the application menu raises
 * SelectNetwork and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Collections.ObjectModel;
using CadPlugin.RenlaTro.Controllers;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.SewageElements.BaseEntities;
using CadPlugin.RenlaTro.CADModels.Views.MainWindow.ViewModels;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.CADModels.Views.MainWindow.Views
{
	public partial class KSoptView : RibbonWindow
	{
		private ViewModel model { get; set; }
		private SewageNetwork network { get; set; }
		private DrawingSettings settings { get; set; }
		private NetworkController networkController { get; set; }

		/// <summary>
		/// Raised with the chosen NetworkData just before the window closes, so handlers must be
		/// attached before the user opens the application menu.
		/// </summary>
		internal event Action<NetworkData> SelectNetwork;


		#region initialization members

		public KSoptView()
		{
			InitializeComponent();

			foreach (var item in this.datagrid.Items)
			{
				var dgRow = this.datagrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
				foreach (var column in datagrid.Columns)
				{
				}
			}

			
			// The down and up buttons share one handler, so the combined delete-pipe button is
			// re-evaluated whenever either of them changes its enabled state.
			this.deletePipeDown.IsEnabledChanged += deletePipe_IsEnabledChanged;
			this.deletePipeUp.IsEnabledChanged += deletePipe_IsEnabledChanged;

			this.deleteShaftDown.IsEnabledChanged += deleteShaft_IsEnabledChanged;
			this.deleteShaftUp.IsEnabledChanged += deleteShaft_IsEnabledChanged;

			// IsEnabledChanged only fires on a change, so these calls set the combined buttons
			// from the starting states of the sub-buttons.
			this.refreshDeletePipeButton();
			this.refreshDeleteShaftButton();
		}

		/// <summary>
		/// May be called only once: a second call throws because model is already set. Setting
		/// DataContext is what binds the XAML to the view model.
		/// </summary>
		internal void Initialize(ViewModel m, SewageNetwork network)
		{
			if (model != null)
				throw new InvalidOperationException("Model has already been set!");

			this.model = m;
			this.DataContext = this.model;

			this.network = network;
		}

		private void populateSewageElements()
		{
			List<SewageElement> items = new List<SewageElement>
			{
				new Shaft()
					{
						Id = 0,
						Name = "Shaft 0",
						Material = "B", 
						CenterDMP = new Point3d(0, 0, 99.5),
						CenterSMP = new Point3d(0, 0, 92.3),
						Diameter = 1, 
						PipeInHeight = 95,
						PipeOutHeight = 93
					},
				new Pipe()
					{
						Id = 1,
						Name = "Pipe 0",
						Diameter = 0.5, 
						Material = "PVC", 
						MinSlope = 5
					},
					new Shaft()
					{
						Id = 2,
						Name = "Shaft 1",
						Material = "B",
						CenterDMP = new Point3d(0, 0, 96),
						CenterSMP = new Point3d(0, 0, 90),
						Diameter = 1.2, 
						PipeInHeight = 91.5, 
						PipeOutHeight = 90.8
					}
			};
		}

		#endregion

		#region private void datagrid_GotFocus(object sender, RoutedEventArgs e)
		private void datagrid_GotFocus(object sender, RoutedEventArgs e)
		{
			// The grid is treated as alternating shaft, pipe, shaft…, so the parity of the row
			// picks the kind: index 0 is a Shaft, 1 a Pipe, 2 a Shaft. IndexOf returns -1 when
			// nothing is selected, which clears the selection kind and removes the context menu.
			int index = this.datagrid.Items.IndexOf(model.SelectedMainElement);

			if (index == -1)
			{
				this.model.CurrentMain = MainSelection.None;
				this.datagrid.ContextMenu = null;
			}
			else if (index % 2 == 0)
			{
				this.model.CurrentMain = MainSelection.Shaft;
				this.model.CurrentShaft = ShaftSelection.Main;
			}
			else
			{
				this.model.CurrentMain = MainSelection.Pipe;
				this.model.CurrentPipe = PipeSelection.Main;
			}

			this.model.CurrentMain = this.model.CurrentMain;
		} 
		#endregion

		private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int index = this.datagrid.Items.IndexOf(model.SelectedMainElement);

			if (index == -1)
			{
				this.model.CurrentMain = MainSelection.None;
				this.datagrid.ContextMenu = null;
			}
			else if (index % 2 == 0)
			{
				this.model.CurrentMain = MainSelection.Shaft;
				this.model.CurrentShaft = ShaftSelection.Main;
			}
			else
			{
				this.model.CurrentMain = MainSelection.Pipe;
				this.model.CurrentPipe = PipeSelection.Main;
			}

			this.model.CurrentMain = this.model.CurrentMain;

			// For a pipe, each connection pipe from the network becomes a two-element path [start
			// shaft, pipe], labelled by the pipe's name (element 1). Selecting the first path, or
			// null when there are none, drives connectionPath_Changed.
			if (model.CurrentMain == MainSelection.Pipe)
			{
				var pipe = (Pipe)model.SelectedMainElement;
				var preShafts = network.GetConnectionPipes(pipe);

				var convertedItems = new List<List<SewageElement>>();

				foreach (var pre in preShafts)
				{
					var tuple = new List<SewageElement>();
					tuple.Add(network.GetConnectionStartShaft(pre));
					tuple.Add(pre);
					convertedItems.Add(tuple);
				}

				model.ConnectionPaths =
				new ObservableCollection<Tuple<String, IEnumerable<SewageElement>>>(
					convertedItems.Select(x => new Tuple<String, IEnumerable<SewageElement>>(x.ElementAt(1).Name, x)));

				connectionPipesComboBox.SelectedItem = model.ConnectionPaths.FirstOrDefault();

			}
			else if (model.CurrentMain == MainSelection.Shaft)
			{
				// For a shaft, the same [start shaft, pipe] pairs are built from the pipes that
				// feed into it.
				var shaft = (Shaft)model.SelectedMainElement;
				var previousPipes = network.GetInputPipes(shaft);

				var convertedItems = new List<List<SewageElement>>();

				foreach (var pre in previousPipes)
				{
					var tuple = new List<SewageElement>();
					tuple.Add(network.GetConnectionStartShaft(pre));
					tuple.Add(pre);
					convertedItems.Add(tuple);
				}

				model.ConnectionPaths =
				new ObservableCollection<Tuple<String, IEnumerable<SewageElement>>>(
					convertedItems.Select(x => new Tuple<String, IEnumerable<SewageElement>>(x.ElementAt(1).Name, x)));

				connectionPipesComboBox.SelectedItem = model.ConnectionPaths.FirstOrDefault();
			}
			else
			{
				// With no main selection, both the paths and the connection grid contents are
				// cleared.
				model.ConnectionElements = null;
				model.ConnectionPaths = null;
			}
		}

		#region private void connectionDatagrid_GotFocus(object sender, RoutedEventArgs e)
		private void connectionDatagrid_GotFocus(object sender, RoutedEventArgs e)
		{
			// The connection grid holds a [shaft, pipe] path, so index 0 is the shaft and index 1
			// is the pipe. The pipe counts as a Connection when the main selection is a pipe, and
			// otherwise as an Input, because it feeds the selected shaft.
			int index = this.connectionDatagrid.Items.IndexOf(model.SelectedConnectionElement);

			if (index == -1)
				this.model.CurrentMain = MainSelection.None;
			else if (index % 2 == 0)
			{
				this.model.CurrentMain = MainSelection.Shaft;
				this.model.CurrentShaft = ShaftSelection.Connection;
			}
			else
			{
				this.model.CurrentMain = MainSelection.Pipe;

				if (model.SelectedMainElement is Pipe)
					this.model.CurrentPipe = PipeSelection.Connection;
				else
					this.model.CurrentPipe = PipeSelection.Input;
			}

			// A current item that is not a SewageElement stores null.
			this.model.SelectedConnectionElement = connectionDatagrid.CurrentItem as SewageElement;
		} 
		#endregion

		#region private void connectionDatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		/// <summary>
		/// Repeats the GotFocus classification, so the state also follows selection changes made
		/// while the grid already has focus.
		/// </summary>
		private void connectionDatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int index = this.connectionDatagrid.Items.IndexOf(model.SelectedConnectionElement);

			if (index == -1)
				this.model.CurrentMain = MainSelection.None;
			else if (index % 2 == 0)
			{
				this.model.CurrentMain = MainSelection.Shaft;
				this.model.CurrentShaft = ShaftSelection.Connection;
			}
			else
			{
				this.model.CurrentMain = MainSelection.Pipe;

				if (model.SelectedMainElement is Pipe)
					this.model.CurrentPipe = PipeSelection.Connection;
				else
					this.model.CurrentPipe = PipeSelection.Input;
			}

			this.model.SelectedConnectionElement = connectionDatagrid.CurrentItem as SewageElement;
		} 
		#endregion

		#region private void deletePipe_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		private void deletePipe_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			this.refreshDeletePipeButton();
		}
		#endregion

		#region private void deleteShaft_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		private void deleteShaft_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			this.refreshDeleteShaftButton();
		}
		#endregion

		#region private void refreshDeletePipeButton()
		private void refreshDeletePipeButton()
		{
			// The combined button stays enabled while at least one direction can be deleted.
			this.deletePipe.IsEnabled = this.deletePipeDown.IsEnabled || this.deletePipeUp.IsEnabled;
		} 
		#endregion

		#region private void refreshDeleteShaftButton()
		private void refreshDeleteShaftButton()
		{
			// Same rule for shafts: enabled if either the down or the up shaft deletion is
			// enabled.
			this.deleteShaft.IsEnabled = this.deleteShaftDown.IsEnabled || this.deleteShaftUp.IsEnabled;
		} 
		#endregion
		

		private void ribbonClose(object sender, RoutedEventArgs e)
		{
			exit();
		}

		#region private void exit()
		private void exit()
		{
			this.Close();
		}
		#endregion


		private void drawType_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// The ribbon selection is forwarded by executing the hidden button's command with that
			// button's parameter; a button without a Command would throw here.
			drawtypeHiddenButton.Command.Execute(drawtypeHiddenButton.CommandParameter);
		}

		private void drawPipe_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Pipe drawing choices are relayed the same way through their own hidden button.
			drawPipeHiddenButton.Command.Execute(drawPipeHiddenButton.CommandParameter);
		}


		private void selectNetworkClick(object sender, RoutedEventArgs e)
		{
			// Clicks bubbling from other sources are ignored, as are menu items whose Header is
			// not NetworkData; only a real network choice raises the event and closes the window.
			if (!(e.OriginalSource is RibbonApplicationMenuItem))
				return;

			var item = (RibbonApplicationMenuItem)e.OriginalSource;
			var network = item.Header as NetworkData;

			if (network == null)
				return;

			if (this.SelectNetwork != null)
				this.SelectNetwork(network);

			this.Close();
		}


		private void connectionPath_Changed(object sender, SelectionChangedEventArgs e)
		{
			// Takes the first newly selected path. When the selection is cleared, AddedItems is
			// empty and the grid gets an empty collection instead of null.
			var connectionElements = e.AddedItems.Cast<Tuple<String, IEnumerable<SewageElement>>>().FirstOrDefault()?.Item2;

			if(connectionElements!=null)
			model.ConnectionElements =
				new ObservableCollection<SewageElement>(
					connectionElements);
			else
				model.ConnectionElements = new ObservableCollection<SewageElement>();

		}

		#region private void loadIsybau_Click(object sender, RoutedEventArgs e)
		private void loadIsybau_Click(object sender, RoutedEventArgs e)
		{
		} 
		#endregion

		private void pipe_Changed(object sender, SelectionChangedEventArgs e)
		{
			// Any pipe selection change makes the view model recompute its current element state.
			model.RefreshCurrent();
		}
	}
}
