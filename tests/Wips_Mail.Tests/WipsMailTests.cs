/*
 * Tests the mail class against a local netDumbster SMTP server: its version string, a sent HTML
 * mail with attachments, and failures that come back as text instead of exceptions. Each sending
 * test starts its own server and checks what that server received.
 */
using System;
using System.IO;
using System.Linq;
using netDumbster.smtp;
using Xunit;

public class WipsMailTests
{
    [Fact]
    public void VerzijaJeVerzijaSklopa()
    {
        Assert.Equal("1.0.0.0", new WipsMail.WipsMail().Verzija());
    }

    [Fact]
    public void SaljeHtmlMailSPrilozima()
    {
        using var server = SimpleSmtpServer.Start();
        string a = Path.GetTempFileName(), b = Path.GetTempFileName();
        File.WriteAllText(a, "prvi");
        File.WriteAllText(b, "drugi");

        // The attachment list holds empty segments from the doubled and trailing pipes, so three
        // parts are expected only if those segments are skipped: the HTML body plus two files.
        string rez = new WipsMail.WipsMail().PosaljiMail("prima@example.com", "<b>Bok</b>", "Pozdrav",
            "salje@example.com", "Pošiljatelj", a + "||" + b + "|", "user", "pass", "localhost",
            server.Configuration.Port, 0, 1);

        Assert.Equal("OK", rez);
        var mail = Assert.Single(server.ReceivedEmail);
        Assert.Equal("prima@example.com", mail.ToAddresses.Single().Address);
        Assert.Equal("Pozdrav", mail.Headers["Subject"]);
        Assert.Contains("Pošiljatelj", mail.Headers["From"]);
        Assert.Equal(3, mail.MessageParts.Length);
        Assert.Contains("text/html", mail.Data);
        File.Delete(a);
        File.Delete(b);
    }

    [Fact]
    public void GreskaSeVracaKaoTekst()
    {
        using var server = SimpleSmtpServer.Start();
        var wips = new WipsMail.WipsMail();
        int port = server.Configuration.Port;

        // Sending to the port after the server's is expected to fail, and the returned error text
        // must have at least two non-empty lines.
        string rez = wips.PosaljiMail("a@example.com", "x", "s", "b@example.com", "B", "", "u", "p", "localhost", port + 1, 0, 0);
        Assert.True(rez.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Length >= 2, rez);

        // The port is correct here and only the eleventh argument changes to 1, yet the send must
        // still fail, return non-empty text other than OK and deliver nothing.
        rez = wips.PosaljiMail("a@example.com", "x", "s", "b@example.com", "B", "", "u", "p", "localhost", port, 1, 0);
        Assert.NotEqual("OK", rez);
        Assert.NotEmpty(rez);
        Assert.Empty(server.ReceivedEmail);
    }
}
