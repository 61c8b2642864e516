using Xunit;

/// <summary>
/// The program starts each scene, and the commands reach the game. The town's start and walks are
/// the job tests' (TownJobsTests); what is left here is the host's own.
/// </summary>
[Collection("engine")]
public class HostTests : JobTest
{
    [Fact]
    public void ProgramStartsEachSceneAndCommandsReachTheGame()
    {
        Start();
        Assert.StartsWith("unknown command", session.Run("fly"));
        Assert.StartsWith("no such button", session.Run("click nothing"));

        // Down into the dungeon and quit: the next start goes straight back into the saved run.
        Play("click No", "up", "up", "up", "up", "quit");
        Assert.True(session.Quit);
        Start();
        Assert.Equal("Game", session.Scene);

        // The end of the run shows the Ending scene; a key after the credits returns to town.
        session.Find<GameManager>().ToEnd();
        Play("wait 3");
        Assert.Equal("Ending", session.Scene);
        Play("wait 4", "key Space");
        Assert.Equal("Floor0", session.Scene);
    }
}
