// Stand-in for Xamarin.Forms' XAML loading: the XAML step (Xamarin.Forms.targets) makes each page's
// InitializeComponent call LoadFromXaml, which builds the .xaml's elements onto the page at run time.
using System.Collections;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;
        public string Name { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    // The iOS-specific page settings (UseSafeArea) that the .xaml files set: a renderer's business.
    public static class Page { }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile }

    [AttributeUsage(AttributeTargets.Class)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions options) { }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            new XamlLoader(view).Fill(view, XElement.Parse(xaml), null);
            return view;
        }
    }

    class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly object root;

        public XamlLoader(object root) => this.root = root;

        static Type TypeOf(XName name, string localName)
        {
            var ns = name.NamespaceName;
            var fullName = (ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "Xamarin.Forms") + "." + localName;
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        // Makes an element; item is the list item that a template's {Binding} reads.
        object Create(XElement element, object item)
        {
            var type = TypeOf(element.Name, element.Name.LocalName);
            if (type == typeof(DataTemplate)) return new DataTemplate { Make = it => Create(element.Elements().First(), it) };
            var made = Activator.CreateInstance(type);
            Fill(made, element, item);
            return made;
        }

        public void Fill(object target, XElement element, object item)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name") root.GetType().GetField(attribute.Value, Members).SetValue(root, target);
                if (attribute.Name.Namespace != XNamespace.None || name.Contains('.')) continue;
                var handler = type.GetEvent(name);
                if (handler != null)
                {
                    handler.AddEventHandler(target, root.GetType().GetMethod(attribute.Value, Members).CreateDelegate(handler.EventHandlerType, root));
                    continue;
                }
                // Attributes naming no writable property are skipped silently, and only string and
                // bool values and {Binding} are applied; the Xamarin.Forms loader converts other
                // types through type converters and throws on unknown properties.
                var property = type.GetProperty(name);
                if (property == null || !property.CanWrite) continue;
                var text = attribute.Value;
                // {Binding Name} is read once from the template item by reflection and never
                // updated, unlike a Xamarin.Forms binding; outside a template, item is null and
                // this throws.
                if (text.StartsWith("{Binding "))
                    property.SetValue(target, item.GetType().GetProperty(text.Substring(9).TrimEnd('}').Trim()).GetValue(item));
                else if (property.PropertyType == typeof(string) && !text.StartsWith("{"))
                    property.SetValue(target, text);
                else if (property.PropertyType == typeof(bool))
                    property.SetValue(target, bool.Parse(text));
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    Put(target, type.GetCustomAttribute<ContentPropertyAttribute>()?.Name, child, item);
                    continue;
                }
                var name = child.Name.LocalName.Substring(dot + 1);
                var attached = TypeOf(child.Name, child.Name.LocalName.Substring(0, dot)).GetMethod("Set" + name, BindingFlags.Static | BindingFlags.Public);
                if (type.GetProperty(name) != null)
                    foreach (var value in child.Elements()) Put(target, name, value, item);
                else
                    attached?.Invoke(null, new[] { target, Create(child.Elements().First(), item) });
            }
        }

        // Sets a property to a child element, or adds the child where the property is a list.
        void Put(object target, string name, XElement child, object item)
        {
            var property = target.GetType().GetProperty(name);
            var value = Create(child, item);
            if (property.GetValue(target) is IList list && !property.CanWrite) list.Add(value);
            else property.SetValue(target, value);
        }
    }
}
