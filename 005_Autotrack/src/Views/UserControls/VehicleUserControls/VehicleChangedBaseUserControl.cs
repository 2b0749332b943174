/*
 * Base class for the vehicle dimension editors. When Enter is pressed in a bound TextBox, or a box
 * loses focus through text_LostFocus, it validates and commits the edit, reloads the text from the
 * source, and raises a bubbling VehicleChanged routed event so ancestors can react. When the
 * control's DataContext changes, it passes the new value as a builder to the model held in the
 * DataContext of the grid that a subclass returns from gridBase. Without that grid, the builder is
 * not forwarded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autotrack.Views.UserControls.VehicleUserControls
{
    public class VehicleChangedBaseUserControl : UserControl
    {
        // 定义自己的辨识码
        public static readonly RoutedEvent VehicleChangedEvent;

        static VehicleChangedBaseUserControl()
        {
            // 注册事件的标识符，参数:
            // 1) routed event name: VehicleChanged
            // 2) routing strategy: Bubble
            // 3) event handler type: 委托类型
            // 4) owner class of the routed event

            VehicleChangedEvent = EventManager.RegisterRoutedEvent("VehicleChanged", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(VehicleChangedBaseUserControl));
        }

        // 提供CLR的事件包装，这不是必须的
        public static void AddVehicleChangedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // Targets that are not UIElements are ignored without error.
            if (d is UIElement element) element.AddHandler(VehicleChangedEvent, handler);
        }

        public static void RemoveVehicleChangedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element) element.RemoveHandler(VehicleChangedEvent, handler);
        }

        public VehicleChangedBaseUserControl()
        {
            // PreviewKeyDown tunnels, so Enter pressed in any nested TextBox reaches this control
            // before the box itself handles it.
            PreviewKeyDown += VehicleChangedBaseUserControl_PreviewKeyDown;
            DataContextChanged += userControl_DataContextChanged;
        }

        protected void RaiseVehicleChangedEvent()
        {
            var ribbonEvent = new RoutedEventArgs(VehicleChangedEvent, this);
            RaiseEvent(ribbonEvent);
        }

        private void VehicleChangedBaseUserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var text = e.OriginalSource as TextBox;
                if (null == text) return;
                textUpdateBinding(text);
                text.CaretIndex = 100;
            }
        }

        private void textUpdateBinding(TextBox text)
        {
            var bindingExpression = text.GetBindingExpression(TextBox.TextProperty);
            if (null == bindingExpression) return;
            // Validation rules run first, and the source is written only if they pass.
            // UpdateTarget then reloads the text from the source, so a rejected or reformatted
            // entry shows the model's value. The event is raised in either case.
            bool reValidate = bindingExpression.ValidateWithoutUpdate();
            if(reValidate)
            {
                bindingExpression.UpdateSource();
            }
            bindingExpression.UpdateTarget();
            RaiseVehicleChangedEvent();
        }

        public virtual void text_LostFocus(object sender, RoutedEventArgs e)
        {
            // The cast expects the event to come from a TextBox; any other source throws
            // InvalidCastException.
            TextBox text = (TextBox)e.OriginalSource;
            textUpdateBinding(text);
        }

        public virtual void text_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = (TextBox)e.OriginalSource;
            var bindingExpression = text.GetBindingExpression(TextBox.TextProperty);
            if (null == bindingExpression) return;
            // This only validates, so errors show while typing; the source is written on Enter or
            // through text_LostFocus.
            bindingExpression.ValidateWithoutUpdate();
        }

        virtual protected Grid gridBase
        {
            // Returning null here disables the builder hand-off in userControl_DataContextChanged.
            get { return null; }
        }

        protected void userControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The control's DataContext is the builder. It is handed to the grid's own model,
            // when that grid's DataContext is an IModelBuilder.
            if (null == gridBase) return;
            // A new DataContext that is null or not a BuilderBase sets Builder to null through the
            // as cast.
            if (gridBase.DataContext is Models.IModelBuilder modelBuilder)
                modelBuilder.Builder = e.NewValue as Autotrack.Models.VehicleBuilders.BuilderBase;
        }
    }
}
