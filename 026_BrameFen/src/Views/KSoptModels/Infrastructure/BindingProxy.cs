/*
 * Proxy object for WPF bindings: a Freezable that holds any value in a bindable Data dependency
 * property.
 */
using System.Windows;

namespace BrameFen.Views.KSoptModels.Infrastructure
{
    public class BindingProxy : System.Windows.Freezable
    {

        #region Properties (1) 

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
               "Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        #endregion Properties 

        #region Freezable (1) 

        /// <summary>
        /// Freezable requires this factory so WPF can create new instances when it clones the
        /// proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion Freezable 

        #region Other Properties (1) 

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        #endregion Other Properties 
    }
}
