/*
 * Chooses how a pipe profile item is shown in a combo box, with one template inside the drop-down
 * list and another for the selected value.
 */
using System.Windows;
using System.Windows.Controls;

namespace CadPlugin.RenlaTro.CADModels.Views.MainWindow.Views
{
	public class PipeProfileTemplateSelector : DataTemplateSelector
	{
		public DataTemplate DropDownTemplate { get; set; }

		public DataTemplate SelectedTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Items in the open list sit under a ComboBoxItem and the selection box does not, so a
			// null parent means SelectedTemplate.
			ComboBoxItem comboBoxItem = CadPlugin.Common.WPF.VisualTreeHelpers.GetVisualParent<ComboBoxItem>(container);
			if (comboBoxItem != null)
				return DropDownTemplate;
			else
				return SelectedTemplate;
		}
	}
}
