/*
 * Chooses WPF data templates for vehicle builders. The base selector matches the item's exact
 * runtime class name against its template properties. The derived selector first checks the
 * display name of a SingleItemModel's ComplexBuilder for a few special combinations, then hands
 * the model's Builder to the base logic. Templates left unset in XAML make the selector return
 * null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views.UserControls.VehicleUserControls
{
	public class TempCounter
	{
		/// <summary>
		/// Shared by all callers: each read of Index returns the current value and then raises it
		/// by one, so the first read gives 0 and the next gives 1.
		/// </summary>
		private static int index;
		public static int Index { get => index++; }
	}
	public class BuilderDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate NoneTemplate { get; set; }
		public DataTemplate CarTemplate { get; set; }
		public DataTemplate VanTemplate { get; set; }
		public DataTemplate BusTemplate { get; set; }
		public DataTemplate TruckTemplate { get; set; }
		public DataTemplate TruckBoxTemplate { get; set; }
		public DataTemplate GarbageTemplate { get; set; }
		public DataTemplate BusTrailerTemplate { get; set; }
		public DataTemplate LongTrailerTemplate { get; set; }
		public DataTemplate SemiTrailerTemplate { get; set; }
		public DataTemplate TrailerTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			DataTemplate template = NoneTemplate;
			// A null item gives an empty name, which matches no case and keeps NoneTemplate. A
			// subclass of a listed builder also falls through, since only the exact type name is
			// compared.
			var name = item?.GetType().Name ?? "";

            switch(name)
            {
				case "CarBuilder": template = CarTemplate; break;
				case "BusBuilder": template = BusTemplate; break;
				case "VanBuilder": template = VanTemplate; break;
				case "TruckBoxBuilder": template = TruckBoxTemplate; break;
				case "TruckBuilder": template = TruckTemplate; break;
				case "GarbageTruckBuilder": template = GarbageTemplate; break;
				case "BusTrailerBuilder": template = BusTrailerTemplate; break;
				case "LongTrailerBuilder": template = LongTrailerTemplate; break;
				case "SemiTrailerBuilder": template = SemiTrailerTemplate; break;
				case "TrailerBuilder": template = TrailerTemplate; break;
			}

			return template;
		}
	}
	public class MultiBuilderDataTemplateSelector : BuilderDataTemplateSelector
	{
		public DataTemplate BusTemplate2 { get; set; }
		public DataTemplate GarbageTemplate2 { get; set; }
		public DataTemplate GarbageTemplate3 { get; set; }
		public DataTemplate TruckBoxTemplate2 { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			DataTemplate template = NoneTemplate;
			var child = item as SingleItemModel;
			// Anything that is not a SingleItemModel, including null, gets NoneTemplate without
			// reaching the base selector.
			if(child == null) return template;

			switch(child.ComplexBuilder.Name)
			{
				case "Reisebus - 2": template = BusTemplate2; break;
				case "Müllfahrzeug - 2": template = GarbageTemplate2; break;
				case "Müllfahrzeug - 3": template = GarbageTemplate3; break;
				case "LKW - 2": template = TruckBoxTemplate2; break;
				default: template = base.SelectTemplate(child.Builder, container); break;
			}
			return template;
		}
	}
}
