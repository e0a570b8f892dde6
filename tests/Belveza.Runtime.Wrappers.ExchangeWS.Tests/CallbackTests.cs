/*
 * Runs the certificate-validation and redirection callbacks of ExchangeWebClient2 through a nested
 * subclass that reaches them by inheritance. Certificates are made in memory, either self-signed
 * or issued by a fresh CA that no store trusts, and a chain is built for each with revocation
 * checks off.
 */
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using static System.Net.Security.SslPolicyErrors;

public class CallbackTests
{
    class Probe : ExchangeWebClient2
    {
        /// <summary>
        /// Private and never called: the class is used only for its static forwarders, which pass
        /// null as the callback's sender.
        /// </summary>
        Probe() : base(null) { }
        public static bool Cert(X509Certificate c, X509Chain ch, SslPolicyErrors e) => CertificateValidationCallBack(null, c, ch, e);
        public static bool Redirect(string url) => RedirectionUrlValidationCallback(url);
    }

    static X509Certificate2 Make(string subject, X509Certificate2 issuer = null)
    {
        var req = new CertificateRequest(subject, ECDsa.Create(), HashAlgorithmName.SHA256);
        // Only a root, made without an issuer, is marked as a CA, so it can sign the issued
        // certificate.
        req.CertificateExtensions.Add(new X509BasicConstraintsExtension(issuer == null, false, 0, true));
        var from = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(-1));
        return issuer == null ? req.CreateSelfSigned(from, from.AddDays(9)) : req.Create(issuer, from, from.AddDays(9), [1, 2, 3]);
    }

    // kind: no certificate, self-signed (untrusted root), issued by an unknown CA (partial chain)
    [Theory]
    [InlineData(None, "none", false, true)]
    [InlineData(RemoteCertificateChainErrors, "none", false, false)]
    [InlineData(RemoteCertificateNameMismatch, "self", false, false)]
    [InlineData(RemoteCertificateNameMismatch, "self", true, true)]
    [InlineData(RemoteCertificateChainErrors, "self", false, false)]
    [InlineData(RemoteCertificateChainErrors, "self", true, true)]
    [InlineData(RemoteCertificateChainErrors, "issued", false, false)]
    public void CertificateRules(SslPolicyErrors errors, string kind, bool ignoreSslErrors, bool expected)
    {
        // By the table, an error-free call passes; chain or name errors pass only with the flag on
        // and a self-signed certificate; a leaf from an unknown CA is refused with the flag off.
        var cert = kind == "none" ? null : kind == "self" ? Make("CN=mail") : Make("CN=mail", Make("CN=CA"));
        var chain = new X509Chain();
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        if (cert != null) chain.Build(cert);
        // The flag is static and shared, so it is put back to false right after the call.
        ExchangeWebClient2.IgnoreAutoDiscoverSSLError = ignoreSslErrors;
        bool valid = Probe.Cert(cert, chain, errors);
        ExchangeWebClient2.IgnoreAutoDiscoverSSLError = false;
        Assert.Equal(expected, valid);
    }

    [Theory]
    [InlineData("https://autodiscover.x.org/a", true)]
    [InlineData("http://autodiscover.x.org/a", false)]
    public void RedirectionOnlyToHttps(string url, bool expected) => Assert.Equal(expected, Probe.Redirect(url));
}
