/// <summary>
/// Covers folder lookup by slash path: a missing step fails with a message naming the first absent
/// folder, create: true makes the whole chain, and names match in any case. Each lookup returns a
/// new FolderId unless the cache is used, per call or through UseFolderCache, until
/// ClearFolderCache empties it. Setting SharedMailboxAddress moves GetMailbox, GetMailAddress, the
/// inbox and special folders to that mailbox, while GetMailbox is null for the own one.
/// </summary>
public class FolderTests : StoreTest
{
    [Fact]
    public void ResolveFolderCreatesAndUsesTheCacheWhenAsked()
    {
        var c = Client();
        Assert.Equal("Cannot find folder A", Assert.Throws<Exception>(() => c.ResolveFolder("Inbox/A/B")).Message);
        FolderId id = c.ResolveFolder("Inbox/A/B", create: true);
        Assert.Equal(@"\Inbox\A\B", c.GetFolderPath(id));
        Assert.NotSame(id, c.ResolveFolder("inbox/a/b"));
        FolderId cached = c.ResolveFolder("Inbox/A/B", useFolderCache: true);
        Assert.Same(cached, c.ResolveFolder("Inbox/A/B", useFolderCache: true));
        c.UseFolderCache = true;
        Assert.Same(cached, c.ResolveFolder("inbox/a/b"));
        c.ClearFolderCache();
        Assert.NotSame(cached, c.ResolveFolder("Inbox/A/B"));
    }

    [Fact]
    public void SpecialFoldersAndAddressOfOwnAndSharedMailbox()
    {
        var c = Client();
        c.CreateFolder(WellKnownFolderName.Inbox);
        Assert.Equal(@"\Inbox\Inbox", c.GetFolderPath(c.ResolveFolder("Inbox/Inbox")));
        Folder own = c.GetInboxFolder();
        Assert.Equal("Inbox", own.DisplayName);
        Assert.Equal(@"\Sent Items", c.GetFolderPath(c.GetSpecialFolder(WellKnownFolderName.SentItems).Id));
        Assert.Null(c.GetMailbox());
        Assert.Equal(Me, c.GetMailAddress());

        c.SharedMailboxAddress = "sales@x.org";
        Assert.Equal("sales@x.org", c.GetMailbox().Address);
        Assert.Equal("sales@x.org", c.GetMailAddress());
        Folder shared = c.GetInboxFolder();
        Assert.NotEqual(own.Id.UniqueId, shared.Id.UniqueId);
        Assert.Equal(shared.Id.UniqueId, c.GetSpecialFolder(WellKnownFolderName.Inbox, "sales@x.org").Id.UniqueId);
    }
}
