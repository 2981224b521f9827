/*
 * Boots twice on one Host: the first boot registers a guest named Guest plus 32 hex digits and
 * reaches the menu, and the second logs in again as that same guest.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void BootSignsInAGuestAndReachesTheMenuThenLogsInAsTheLastUser()
    {
        Host host = new Host();
        string first = host.Boot("scene");
        Assert.Matches(@"registering as \[Guest[0-9A-F]{32}\]", first);
        Assert.Contains("successfully created", first);
        Assert.Contains("scene: 1 Menu", first);

        string second = host.Boot("scene");
        string guest = System.Text.RegularExpressions.Regex.Match(first, @"Guest[0-9A-F]{32}").Value;
        Assert.Contains("logged in successfully as [" + guest + "]", second);
        Assert.Contains("scene: 1 Menu", second);
    }
}
