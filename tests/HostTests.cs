using Xunit;

/// <summary>
/// The host's own answers: a command it doesn't know and a button that isn't there are said so.
/// What the commands do in the game is the job tests'.
/// </summary>
[Collection("engine")]
public class HostTests : JobTest
{
    [Fact]
    public void UnknownCommandsAndButtonsAreSaidSo()
    {
        Start();
        Assert.StartsWith("unknown command", session.Run("fly"));
        Assert.StartsWith("no such button", session.Run("click nothing"));
    }
}
