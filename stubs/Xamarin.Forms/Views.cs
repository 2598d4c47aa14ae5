// Stand-in for Xamarin.Forms' elements, views, layouts and cells: their state and events, with no drawing.
// ToolbarItem.Activate, ListView.NotifyItemTapped and TapGestureRecognizer.SendTapped are a user's click or tap.
namespace Xamarin.Forms
{
    public enum BindingMode { TwoWay }

    public class BindableProperty
    {
        internal object DefaultValue;

        /// <summary>
        /// Only the default value is kept; the name, types and binding mode are ignored, so none of
        /// the Xamarin.Forms type checks or default bindings take place.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode) =>
            new BindableProperty { DefaultValue = defaultValue };
    }

    public class BindableObject
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

        public object GetValue(BindableProperty property) => values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        /// <summary>
        /// Stores the value without raising PropertyChanged or checking its type, both of which
        /// Xamarin.Forms does.
        /// </summary>
        public void SetValue(BindableProperty property, object value) => values[property] = value;
    }

    public class Element : BindableObject
    {
        public Element Parent { get; internal set; }
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
        public Color BackgroundColor { get; set; }
    }

    public class View : VisualElement
    {
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    [ContentProperty("Children")]
    public class Layout : View
    {
        public IList<View> Children { get; } = new List<View>();
    }

    public class StackLayout : Layout { }
    public class Grid : Layout { }

    [ContentProperty("Content")]
    public class ContentView : View
    {
        public View Content { get; set; }
    }

    public class Frame : ContentView { }

    [ContentProperty("Content")]
    public class ScrollView : View
    {
        public View Content { get; set; }
    }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Image : View { }
    public class BoxView : View { }
    public class ActivityIndicator : View { }
    public class WebView : View { }

    public class TextChangedEventArgs : EventArgs { }

    public class SearchBar : View
    {
        string text;
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value;
                if (old != value) TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) => Item = item;
        public object Item { get; }
    }

    public class DataTemplate
    {
        // Makes the template's content anew for one item, its {Binding} read from that item.
        internal Func<object, object> Make;
    }

    public class ListView : View
    {
        System.Collections.IEnumerable itemsSource;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public DataTemplate ItemTemplate { get; set; }
        public IList<Cell> Cells { get; private set; } = new List<Cell>();

        public System.Collections.IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                // A null ItemsSource throws here, unlike Xamarin.Forms, which accepts it;
                // ItemTemplate must also be set before ItemsSource, since the cells are built from
                // it at once.
                Cells = value.Cast<object>().Select(item => (Cell)ItemTemplate.Make(item)).ToList();
                foreach (var cell in Cells) cell.SendAppearing();
            }
        }

        public void NotifyItemTapped(object item) => ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
    }

    public class Cell : Element
    {
        public event EventHandler Appearing;
        internal void SendAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public View View { get; set; }
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public event EventHandler Clicked;
        public void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class TapGestureRecognizer : Element
    {
        public event EventHandler Tapped;
        public void SendTapped(View view) => Tapped?.Invoke(view, EventArgs.Empty);
    }

    // A colour as its ARGB value; default(Color) is no colour set.
    public readonly record struct Color(uint Argb)
    {
        public static Color Transparent => new Color(0x00FFFFFF);

        // An opaque colour from "#RRGGBB".
        public static Color FromHex(string hex) => new Color(Convert.ToUInt32(hex.TrimStart('#'), 16) | 0xFF000000);
    }

    // App.xaml's Style resource; applying styles is a renderer's business.
    public class Style { }
}
