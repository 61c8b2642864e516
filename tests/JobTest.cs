using System;
using System.IO;
using Xunit;

/// <summary>
/// The job tests' one helper: a game started by the host on a prefs file of the test's own, and the
/// commands a player types.
/// </summary>
[Collection("engine")]
public abstract class JobTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "job-" + Guid.NewGuid().ToString("N") + ".prefs");
    protected Session session;

    /// <summary>
    /// Starts (or restarts) the game on this test's prefs file.
    /// </summary>
    protected Session Start()
    {
        session = new Session(prefs);
        return session;
    }

    /// <summary>
    /// Types the commands in turn, failing on any exception a command logged, and returns
    /// everything they printed, so that no event is missed.
    /// </summary>
    protected string Play(params string[] commands)
    {
        string printed = "";
        foreach (string command in commands)
        {
            string one = session.Run(command);
            Assert.DoesNotContain("log: exception", one);
            printed += one;
        }
        return printed;
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
