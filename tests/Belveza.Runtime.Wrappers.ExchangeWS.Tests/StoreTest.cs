/*
 * Base class for the mail client tests. It points each client at a file URL of a fresh temp
 * folder, seeds the folder with the directory data the client reads, and reads back the JSON files
 * the client stores per mailbox and folder.
 */
using Newtonsoft.Json.Linq;

// Each test gets its own mail store in a temp folder, with this directory file.
public abstract class StoreTest : IDisposable
{
    protected const string Me = "jdoe@x.org", Mary = "mary@x.org";
    protected readonly string Root = Directory.CreateTempSubdirectory("ews").FullName;
    protected string Url => new Uri(Root).AbsoluteUri;

    /// <summary>
    /// The team group holds two members with no routing type and one with EX routing. The routing
    /// type tests count on exactly these numbers.
    /// </summary>
    protected StoreTest() => File.WriteAllText(Path.Combine(Root, "directory.json"), "{RoomLists:{'rooms@x.org':['rhine@x.org','elbe@x.org']},"
        + "Groups:{'team@x.org':[{Address:'mary@x.org'},{Address:'bob@x.org'},{Address:'/o=Contoso/cn=X',RoutingType:'EX'}]},"
        + "Names:{jdoe:{Address:'jdoe@x.org',Name:'John Doe'},mary:{Address:'mary@x.org',Name:'Mary Major'}}}");

    protected ExchangeWebClient2 Client() => new ExchangeWebClient2(Me, null, "secret", Url);

    protected JObject[] Items(string mailbox, string folder)
    {
        string dir = Path.Combine(Root, mailbox, folder);
        // A folder the client never wrote to reads as no items instead of throwing.
        return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(f => JObject.Parse(File.ReadAllText(f))).ToArray() : [];
    }

    protected string Temp(string name, string text)
    {
        string f = Path.Combine(Root, name);
        File.WriteAllText(f, text);
        return f;
    }

    /// <summary>
    /// Removes the whole store, subfolders included, after each test.
    /// </summary>
    public void Dispose() => Directory.Delete(Root, true);
}
