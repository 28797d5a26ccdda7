/*
 * Holds three shared boolean flags as WPF dependency properties on one application-wide object, so
 * views can bind to them and view models can set them through Instance. The static constructor
 * registers every property before it creates Instance, so the instance can read and write them at
 * once, and each flag starts false. The CLR wrappers only forward to GetValue and SetValue, so
 * binding and change notification come from the dependency property system, not from these
 * accessors.
 */
using System.Windows;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class CustomDependencyProperties : DependencyObject
    {
        /// <summary>
        /// Registered under the name "IsNetworkProcess", not the field's own prefix, so XAML or
        /// code that looks the property up by its registered name must use that string.
        /// </summary>
        public static readonly DependencyProperty IsActiveNetworkProcessProperty;

        static CustomDependencyProperties()
        {
            IsActiveNetworkProcessProperty = DependencyProperty.Register(
                                                 "IsNetworkProcess", typeof(bool),
                                                 typeof(CustomDependencyProperties),
                                                  new UIPropertyMetadata(false)
                                             );
            IsDuplicateProcessProperty = DependencyProperty.Register("IsDuplicateProcess", typeof(bool),
                                                                       typeof(CustomDependencyProperties), new PropertyMetadata(false)
                                                                    );
            IsNBMDisableCheckedProperty = DependencyProperty.Register(
                                                 "IsNBMDisableChecked", typeof(bool),
                                                 typeof(CustomDependencyProperties),
                                                  new UIPropertyMetadata(false)
                                             );
            
            // Instance is a DependencyObject, so it belongs to the thread that first touches this
            // type; calling GetValue or SetValue from another thread throws.
            Instance = new CustomDependencyProperties();
        }

        public static CustomDependencyProperties Instance { get; private set; }

        public bool IsActiveNetworkProcess
        {
            get
            {
                return (bool)GetValue(IsActiveNetworkProcessProperty);
            }
            set
            {
                SetValue(IsActiveNetworkProcessProperty, value);
            }
        }

        public static readonly DependencyProperty IsDuplicateProcessProperty;

        public bool IsDuplicateProcess
        {
            get
            {
                return (bool)GetValue(IsDuplicateProcessProperty);
            }
            set
            {
                SetValue(IsDuplicateProcessProperty, value);
            }
        }

        public static readonly DependencyProperty IsNBMDisableCheckedProperty;

        public bool IsNBMDisableChecked
        {
            get
            {
                return (bool)GetValue(IsNBMDisableCheckedProperty);
            }
            set
            {
                SetValue(IsNBMDisableCheckedProperty, value);
            }
        }
    }
}
