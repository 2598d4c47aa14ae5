/*
 * Adds a two-way bindable string Uri property to WebView, stored through UriProperty so bindings
 * can set it.
 */
using Xamarin.Forms;

namespace GardeRel
{
    public class CustomWebView : WebView
    {
       public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(CustomWebView), default(string), BindingMode.TwoWay);
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
