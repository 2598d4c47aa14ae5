// The stand-in phone, in place of the app's Android and iOS heads: starts App on the platform named
// (Android or iOS) against the directory URL given (the setting), runs it until idle and writes the shown page.
using GardeRel;
using Xamarin.Forms;

public static class Phone
{
    // The local DirectoryServer with its key.
    public const string DirectoryURL = "http://127.0.0.1:5080/Telephone/Service1.svc/toJson2?key=hp-phones-local&id=1";

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Device.Android, args.Length > 1 ? args[1] : DirectoryURL);
        Console.Write(Show());
    }

    public static App Start(string platform, string directoryURL)
    {
        Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        Forms.Init(platform);
        var app = new App();
        App.AppBaseURL = directoryURL;
        Forms.LoadApplication(app);
        Forms.RunUntilIdle();
        return app;
    }

    // The shown page: its title, its labels' texts and its list's rows.
    public static string Show()
    {
        var page = ((NavigationPage)Application.Current.MainPage).CurrentPage;
        var shown = page is TabbedPage tabs ? tabs.CurrentPage : page;
        var lines = new List<string> { "Title: " + shown.Title };
        foreach (var element in Walk(NavigationPage.GetTitleView(page)).Concat(Walk(shown)))
        {
            if (element is Label label) lines.Add(label.Text);
            if (element is ListView list) lines.AddRange(list.Cells.Select(cell => "  " + string.Join(" | ", Walk(cell).OfType<Label>().Select(l => l.Text))));
        }
        return string.Join("\n", lines) + "\n";
    }

    // An element and all that it holds and shows.
    public static IEnumerable<object> Walk(object element)
    {
        if (element == null || element is VisualElement { IsVisible: false }) return [];
        object[] held = element switch
        {
            ContentPage page => [page.Content],
            ContentView view => [view.Content],
            ScrollView view => [view.Content],
            Layout layout => layout.Children.ToArray(),
            ViewCell cell => [cell.View],
            _ => [],
        };
        return held.SelectMany(Walk).Prepend(element);
    }
}
