using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class HostTests
{
    [Fact]
    public void ProgramStartsEachSceneAndCommandsReachTheGame()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "host-test-" + System.Guid.NewGuid().ToString("N") + ".prefs");
        try
        {
            // A new game: the opening scene hands over to the town, where the welcome dialog is up.
            Session session = new Session(prefs);
            Assert.Equal("Floor0", session.Scene);
            Assert.Contains("Welcome!", session.View());
            Assert.StartsWith("unknown command", session.Run("fly"));
            Assert.StartsWith("no such button", session.Run("click nothing"));
            session.Run("click No");

            // A tap of the up arrow is one step; the town's entrance three steps on loads the dungeon.
            session.Run("up");
            Assert.Equal(2f, session.Find<Hero>().GetMoveTarget().z);
            session.Run("up");
            session.Run("up");
            session.Run("up");
            Assert.Equal("Game", session.Scene);

            // Quitting saves the run, and the next start goes straight back into it.
            session.Run("quit");
            Assert.True(session.Quit);
            session = new Session(prefs);
            Assert.Equal("Game", session.Scene);

            // The end of the run shows the Ending scene; a key after the credits returns to town.
            session.Find<GameManager>().ToEnd();
            session.Run("wait 3");
            Assert.Equal("Ending", session.Scene);
            session.Run("wait 4");
            session.Run("key Space");
            Assert.Equal("Floor0", session.Scene);
        }
        finally
        {
            File.Delete(prefs);
        }
    }
}
