// Stand-in for Xamarin.Forms' application and pages: what is shown, navigation and dialogs.
// Dialogs write one line to standard output and read the chosen button from standard input.
namespace Xamarin.Forms
{
    public class Application : Element
    {
        Page mainPage;
        internal bool Shown;

        public Application() => Current = this;

        public static Application Current { get; private set; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                mainPage = value;
                if (Shown) value.SendAppearing();
            }
        }

        /// <summary>
        /// This stub's LoadApplication never calls OnStart, OnSleep or OnResume, unlike
        /// Xamarin.Forms, which calls OnStart when the app starts.
        /// </summary>
        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();
        internal View TitleView;

        // The enclosing NavigationPage.
        public INavigation Navigation
        {
            // Walks up Parent to the nearest NavigationPage and throws NullReferenceException when
            // there is none, whereas the Xamarin.Forms Navigation getter returns a navigation
            // proxy.
            get
            {
                Element element = this;
                while (element is not NavigationPage) element = element.Parent;
                return (NavigationPage)element;
            }
        }

        protected virtual void OnAppearing() { }

        internal virtual void SendAppearing() => OnAppearing();

        public Task DisplayAlert(string title, string message, string cancel)
        {
            Show("Alert", title, message, cancel);
            return Task.CompletedTask;
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Show("Alert", title, message, accept, cancel);
            return Task.FromResult(Console.ReadLine() == accept);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            // The destruction button is never shown here, unlike Xamarin.Forms, which lists it; an
            // empty answer counts as cancel.
            Show("ActionSheet", new[] { title }.Concat(buttons).Append(cancel).ToArray());
            var chosen = Console.ReadLine();
            return Task.FromResult(string.IsNullOrEmpty(chosen) ? cancel : chosen);
        }

        static void Show(string kind, params string[] parts) => Console.WriteLine((kind + ": " + string.Join(" | ", parts.Where(p => p != null))).Replace('\n', ' '));
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public class TabbedPage : Page
    {
        Page currentPage;

        public TabbedPage() => Children = new PageList(this);

        public IList<Page> Children { get; }

        public Page CurrentPage
        {
            get => currentPage ?? Children.FirstOrDefault();
            set
            {
                currentPage = value;
                value.SendAppearing();
            }
        }

        internal override void SendAppearing() => CurrentPage?.SendAppearing();

        class PageList : System.Collections.ObjectModel.Collection<Page>
        {
            readonly Page owner;
            public PageList(Page owner) => this.owner = owner;

            protected override void InsertItem(int index, Page page)
            {
                page.Parent = owner;
                base.InsertItem(index, page);
            }
        }
    }

    public class NavigationPage : Page, INavigation
    {
        readonly Stack<Page> pages = new Stack<Page>();

        public NavigationPage(Page root)
        {
            root.Parent = this;
            pages.Push(root);
        }

        public Page CurrentPage => pages.Peek();

        public Task PushAsync(Page page)
        {
            page.Parent = this;
            pages.Push(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        internal override void SendAppearing() => CurrentPage.SendAppearing();

        public static void SetTitleView(BindableObject page, View view) => ((Page)page).TitleView = view;
        public static View GetTitleView(BindableObject page) => ((Page)page).TitleView;
    }
}
