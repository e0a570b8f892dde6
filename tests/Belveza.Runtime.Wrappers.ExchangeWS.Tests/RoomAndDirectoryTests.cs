/*
 * Tests room booking, free/busy checks, room lists, distribution list expansion and name
 * resolution on a client that works on the temp mail store and directory file that StoreTest
 * writes for each test.
 */
using Brackets = Belveza.Runtime.Wrappers.ExchangeWS.ExchangeWebClient2.MailBrackets;

public class RoomAndDirectoryTests : StoreTest
{
    [Fact]
    public void BookedRoomIsBusyOnlyWhileTheMeetingRuns()
    {
        var c = Client();
        var start = new DateTime(2030, 5, 6, 10, 0, 0);
        // The first booking holds one room for 30 minutes with one required attendee. The second
        // holds another room two hours later with no duration, and the checks below show its
        // default length: busy past 50 minutes, free from the third hour.
        c.CreateAppointment("Review", start, durationInMinutes: 30, resourceAddressList: ["rhine@x.org"], requiredPersonsAddressList: [Mary]);
        c.CreateAppointment("Plan", start.AddHours(2), resourceAddressList: ["elbe@x.org"]);
        // The attendee's calendar gets exactly one copy of the meeting, and its body is empty.
        Assert.Empty((string)Assert.Single(Items(Mary, "Calendar"))["Body"]);
        Assert.False(c.GetFreeBusyInformation("rhine@x.org", start.AddMinutes(20), durationInMinutes: 5));
        // The meeting ends at minute 30, so a check starting then finds the room free.
        Assert.True(c.GetFreeBusyInformation("rhine@x.org", start.AddMinutes(30)));
        Assert.False(c.GetFreeBusyInformation(Mary, start));
        Assert.False(c.GetFreeBusyInformation("elbe@x.org", start.AddHours(2).AddMinutes(50), durationInMinutes: 5));
        // A list of rooms counts as busy when any one of them is, and here the second room is
        // booked.
        Assert.False(c.GetFreeBusyInformation(["rhine@x.org", "elbe@x.org"], start.AddHours(2)));
        // Passing an end time instead of a duration checks the whole window, from three to five
        // hours after the start.
        Assert.True(c.GetFreeBusyInformation(["rhine@x.org", "elbe@x.org"], start.AddHours(3), start.AddHours(5)));
    }

    [Fact]
    public void RoomListsComeFromTheDirectory() => Assert.Equal(["rooms@x.org"], Client().GetRoomList());

    [Theory]
    [InlineData("SMTP", 2)]
    [InlineData("*", 3)]
    [InlineData("", 3)]
    public void ExpandDistributionListByRoutingType(string routingType, int count)
    {
        // The team group has two members with no routing type and one routed as EX. SMTP keeps 2
        // of them, while "*" and the empty string keep all 3.
        Assert.Equal(count, Client().ExpandDistributionList("team@x.org", routingType).Length);
    }

    /// <summary>
    /// A short name alone gives the bare address. With withName set, Round puts the address in
    /// parentheses after the display name and Square puts it in angle brackets. An unknown name
    /// gives null.
    /// </summary>
    [Theory]
    [InlineData("mary", false, Brackets.Round, Mary)]
    [InlineData("Mary Major", true, Brackets.Round, "Mary Major (mary@x.org)")]
    [InlineData(Mary, true, Brackets.Square, "Mary Major <mary@x.org>")]
    [InlineData("nobody", false, Brackets.Round, null)]
    public void ResolveEmailAddress(string name, bool withName, Brackets brackets, string expected) =>
        Assert.Equal(expected, Client().ResolveEmailAddress(name, withName, brackets));
}
