/*
 * Checks how ExchangeWebConfig reads settings from command-line style arguments, a JSON file and a
 * stream, and how ExchangeWebClient2 fills in user name, mail address, domain, credentials and
 * service URL from whichever parts are given, including autodiscovery under a root taken from
 * EWS_STORE_ROOT.
 */
using Belveza.Security;
using System.Text;

public class ConfigAndConnectTests : StoreTest
{
    [Fact]
    public void SettingsFromArgsJsonFileAndStream()
    {
        // Switch names are matched with the --, - and / prefixes and in any case; the unknown
        // Extra lands in OtherParameters.
        var c = ExchangeWebConfig.FromArgs(["--MailAddress", Me, "-PASSWORD", "secret", "/url", Url, "--Extra", "1", "-impersonateuser", "true"]);
        Assert.Equal(Me, c.MailAddress);
        Assert.Equal(Url, c.Url);
        Assert.True(c.ImpersonateUser);
        Assert.Equal("1", c.OtherParameters["EXTRA"]);
        // The password is kept encrypted, and GetPasswordDecrypted gives back the plain text.
        Assert.True(Utils.IsEncrypted(c.Password));
        Assert.Equal("secret", c.GetPasswordDecrypted());
        // Address, password and URL are not enough: IsValid turns true once UserName is set.
        Assert.False(c.IsValid);
        c.UserName = "jdoe";
        Assert.True(c.IsValid);
        // TenantId and ClientSecret without AppId do not make advanced auth; all three do.
        c.TenantId = c.ClientSecret = "s";
        Assert.False(c.IsAdvancedAuth);
        c.AppId = "a";
        Assert.True(c.IsAdvancedAuth);

        c.Save(Path.Combine(Root, "sales.json"));
        var f = ExchangeWebConfig.FromFile(Path.Combine(Root, "sales.json"));
        // The config name is the file name without .json, while one read from a stream has none.
        Assert.Equal("sales", f.Name);
        Assert.Equal("secret", f.GetPasswordDecrypted());
        Assert.Equal("1", f.OtherParameters["Extra"]);
        var s = ExchangeWebConfig.FromStream(new MemoryStream(Encoding.UTF8.GetBytes(c.ToJson())));
        Assert.Null(s.Name);
        Assert.Equal(c.Password, s.Password);
    }

    [Fact]
    public void UserAddressAndDomainFromEachOther()
    {
        var a = new ExchangeWebClient2(new ExchangeWebConfig { MailAddress = Me, Password = "pw", Url = Url });
        Assert.Equal(Me, a.UserName);
        Assert.Equal(new Uri(Url), a.Service.Url);
        // With no password and ImpersonateUser on, the user name becomes the mail address, default
        // credentials are used and an impersonated id is set.
        var b = new ExchangeWebClient2(new ExchangeWebConfig { UserName = Mary, Url = Url, ImpersonateUser = true });
        Assert.Equal(Mary, b.Config.MailAddress);
        Assert.True(b.Service.UseDefaultCredentials);
        Assert.NotNull(b.Service.ImpersonatedUserId);
        var c = new ExchangeWebClient2(new ExchangeWebConfig { UserName = @"CONTOSO\jdoe", Password = "pw", Url = Url });
        Assert.Equal("CONTOSO", c.Config.UserDomain);
        Assert.Equal("jdoe", c.UserName);
        Assert.IsType<WebCredentials>(c.Service.Credentials);
        Assert.Equal(Me, c.GetMailAddress());
    }

    [Fact]
    public void AutodiscoverFindsTheUrlFromTheMailDomain()
    {
        Directory.CreateDirectory(Path.Combine(Root, "x.org"));
        // Autodiscovery maps the mail domain to a directory of that name under the root, so x.org
        // must exist; fabrikam.com has none and fails.
        Environment.SetEnvironmentVariable("EWS_STORE_ROOT", Root);
        Assert.Equal(new Uri(Path.Combine(Root, "x.org")), new ExchangeWebClient2(Me, "pw").Service.Url);
        Assert.Equal(new Uri(Path.Combine(Root, "x.org")), new ExchangeWebClient2(Me, @"X\jdoe", "pw", null).Service.Url);
        Assert.ThrowsAny<Exception>(() => new ExchangeWebClient2("jdoe@fabrikam.com", "pw"));
        Assert.Throws<ArgumentException>(() => new ExchangeWebClient2(new ExchangeWebConfig()));
    }
}
