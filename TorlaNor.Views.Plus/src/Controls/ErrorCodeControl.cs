/*
 * Content view holding one bindable string, ErrorCodeNoItemsMessage, which XAML can set or bind.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls {
    public class ErrorCodeControl : ContentView {
        /// <summary>
        /// The default is an empty string, not null, and OneWay bindings push source changes into
        /// this control only.
        /// </summary>
        public static readonly BindableProperty ErrorCodeNoItemsMessageProperty =
            BindableProperty.Create(
                nameof(ErrorCodeNoItemsMessage),
                typeof(string),
                typeof(ErrorCodeControl),
                string.Empty,
                BindingMode.OneWay
            );

        /// <summary>
        /// Accessors only forward to SetValue and GetValue, so code and bindings share one stored
        /// value.
        /// </summary>
        public string ErrorCodeNoItemsMessage {
            set { SetValue(ErrorCodeNoItemsMessageProperty, value); }
            get { return (string) GetValue(ErrorCodeNoItemsMessageProperty); }
        }
    }
}
