/*
 * Starts a player session and follows the Loader through its start-up: packs downloaded, the
 * version compared with the server's, and the main scene opened. The three facts cover a matching
 * version, a different version, and no server at all. Each waits on what the Loader shows, never
 * on fixed times alone.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start through Loader: the packs, the version check and the main scene.
/// </summary>
public class StartTests
{
    [Fact]
    public void SameVersionDownloadsThePacksAndOpensTheMainScene()
    {
        using (var session = new PlayerSession())
        {
            // The Loader object is removed once the main scene has opened, so its absence marks
            // the end of start-up.
            Assert.True(session.WaitFor(() => session.Find("Loader") == null));
            // Both packs must be loadable by name from AssetLoader after start-up.
            Assert.NotNull(AssetLoader.Instance.GetAsset("Game90"));
            Assert.NotNull(AssetLoader.Instance.GetAsset("GameAB"));
        }
    }

    [Fact]
    public void OtherServerVersionShowsTheUpdatePanelAndStays()
    {
        using (var session = new PlayerSession(version: "0.9"))
        {
            // The player version 0.9 differs from the server's, so the Loader shows the update
            // message.
            Assert.True(session.WaitForShown("Loader/updatePanel/msgTxt: A new version"));
            // After two more seconds the Loader is still present, so start-up does not go on past
            // the update panel.
            session.Run("wait 2");
            Assert.NotNull(session.Find("Loader"));
        }
    }

    [Fact]
    public void NoServerShowsTheConnectionAlertAndThePlayerGoesOn()
    {
        // With no server started, the connection request fails.
        using (var session = new PlayerSession(startServer: false))
        {
            var log = new System.Text.StringBuilder();
            // Engine log lines are gathered from here on so any exception during the failed start
            // shows up in the last check.
            EngineHost.Log = s => log.AppendLine(s);
            Assert.True(session.WaitForShown("Loader/alertDialog/msgTxt: Error Connecting to server", 20));
            // Return confirms the alert, and the Loader stays on screen afterwards.
            Assert.Equal("pressed Return", session.Run("key Return"));
            Assert.NotNull(session.Find("Loader"));
            // The loader stops at the alert: nothing is parsed from the failed request.
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }
}
