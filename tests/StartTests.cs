/*
 * Tests app start against a stubbed store: a first start creates a $1000 guest, a later start
 * reloads the saved balance, and a guest name stored under another password leaves it unconnected.
 * Each test first calls Play.NewPhone.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSignsUpTheGuestWith1000AndTellsTheMenu()
    {
        Play.NewPhone();
        Play.Start();
        string screen = Play.Show();
        Assert.Contains("$1000", screen);
        Assert.DoesNotContain("LOADING", screen);
        Assert.Contains("Created", Play.Log);
        // Connection must be logged after player loading begins.
        Assert.True(Play.Log.IndexOf("Connected") > Play.Log.IndexOf("Loading player"));
    }

    [Fact]
    public void SecondStartLoadsTheSavedPlayer()
    {
        Play.NewPhone();
        Play.Start();
        Play.Do("click Free coins", "wait 1");
        Play.Start();
        // 1000 plus the free-coins claim, reloaded after restart.
        Assert.Contains("$1200", Play.Show());
        Assert.DoesNotContain("Created", Play.Log);
    }

    [Fact]
    public void AGuestNameTakenWithAnotherPasswordShowsNoConnection()
    {
        Play.NewPhone();
        // Seeds the guest name with a different password.
        File.WriteAllText(StubFiles.ParseStore, "{\"" + Settings.GUEST_USERNAME + "\":{\"_password\":\"other\",\"_email\":\"x\",\"balance\":5}}");
        Play.Start();
        Assert.Contains("NO CONNECTION", Play.Show());
        Assert.DoesNotContain("Connected", Play.Log);
    }
}
