/*
 * Tests smaller parts one at a time: the cave map and its edge-tile choice, and ResourceCache
 * loading, caching, downloading and bundles. It also covers the root check, the drag threshold set
 * from the screen's dpi, the debug line list, the sliding BasePanel and MessagePopup's button
 * handlers. The map checks run without a Game; the others drive one with "wait" commands so that
 * the components' updates run.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Adds nothing to BasePanel, so the sliding test sees only BasePanel's own behaviour.
/// </summary>
public class SlidingPanel : BasePanel
{
}

public class PiecesTests
{
    /// <summary>
    /// Returns a 24-byte image header with width and height written at offsets 16 and 20, in the
    /// reverse of BitConverter's byte order; the sprites made from it are checked only for their
    /// sizes.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 0, 0, 0, 0, 0 };
        BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(png, 16);
        BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(png, 20);
        return png;
    }

    [Fact]
    public void MapManagerMakesACaveWithSolidBordersAnOpenPlusEdgeTilesAndNoTileForAWallThatFitsNone()
    {
        // A fixed seed makes generateMap return the same map on every run, so the counts below
        // stay stable.
        UnityEngine.Random.InitState(3);
        bool[,] map = MapManager.Instance.generateMap();
        for (int i = 0; i < MapManager.width; i++)
            Assert.True(map[i, 0] && map[0, i] && map[i, MapManager.height - 1] && map[MapManager.width - 1, i]);
        // The five cells of the plus around (50, 50) must all be open.
        Assert.False(map[50, 50] || map[49, 50] || map[51, 50] || map[50, 49] || map[50, 51]);
        int below = 0, above = 0;
        for (int x = 1; x < MapManager.width - 1; x++)
        {
            for (int y = 1; y < MapManager.height - 1; y++)
            {
                // wall reads the cell at an offset from (x, y); n % 3 - 1 and n / 3 - 1 walk the
                // nine offsets from (-1, -1) to (1, 1).
                Func<int, int, bool> wall = (dx, dy) => map[x + dx, y + dy];
                // Open cells and walls with walls on all eight sides get tile 0. A wall with a
                // full row of walls at y + 1 and an open cell at y - 1 gets tile 2, and the
                // mirrored case gets tile 1. Any other wall gets a tile from 0 to 12. Each ++below
                // > 0 or ++above > 0 is always true once reached, so it counts the matches without
                // changing which branch runs.
                bool sides = wall(-1, 0) && wall(1, 0);
                if (!map[x, y] || Enumerable.Range(0, 9).All(n => wall(n % 3 - 1, n / 3 - 1)))
                    Assert.Equal(0, MapManager.Instance.overlay(x, y));
                else if (sides && wall(-1, 1) && wall(0, 1) && wall(1, 1) && !wall(0, -1) && ++below > 0)
                    Assert.Equal(2, MapManager.Instance.overlay(x, y));
                else if (sides && wall(-1, -1) && wall(0, -1) && wall(1, -1) && !wall(0, 1) && ++above > 0)
                    Assert.Equal(1, MapManager.Instance.overlay(x, y));
                else
                    Assert.InRange(MapManager.Instance.overlay(x, y), 0, 12);
            }
        }
        // The seed must produce both edge cases, or their asserts would never have run.
        Assert.True(below > 0 && above > 0);

        // A wall with walls only above it and above-left fits no tile: it gets none, not tile 3.
        UnityEngine.Random.InitState(5);
        map = MapManager.Instance.generateMap();
        int fits = 0;
        for (int x = 1; x < MapManager.width - 1; x++)
        {
            for (int y = 1; y < MapManager.height - 1; y++)
            {
                // A count of exactly three walls in the 3 × 3 block means the cell itself plus its
                // neighbours at (x - 1, y + 1) and (x, y + 1).
                if (map[x, y] && Enumerable.Range(0, 9).Count(n => map[x + n % 3 - 1, y + n / 3 - 1]) == 3 && map[x - 1, y + 1] && map[x, y + 1] && ++fits > 0)
                    Assert.Equal(0, MapManager.Instance.overlay(x, y));
            }
        }
        // Seed 5 has exactly one such wall, so the case is known to be checked.
        Assert.Equal(1, fits);
    }

    [Fact]
    public void ResourceCacheLoadsDownloadsRetriesAFailedDownloadAndTakesABundlesSprites()
    {
        using (Game game = new Game())
        {
            AudioClip clip = ResourceCache.Load<AudioClip>("Sound/button");
            Assert.Equal("button", clip.name);
            // A second Load of the same path returns the same instance. The folder-and-name
            // overload finds a clip by its name, and an unknown name gives null.
            Assert.Same(clip, ResourceCache.Load<AudioClip>("Sound/button"));
            Assert.Equal("block_boom", ResourceCache.Load<AudioClip>("Sound", "block_boom").name);
            Assert.Null(ResourceCache.Load<AudioClip>("Sound", "missing"));

            // A listener opened on port 0 and then stopped leaves a local port with nothing
            // listening, so the first download must fail.
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/dog.png";
            free.Stop();
            int answers = 0;
            Sprite downloaded = null, again = null;
            ResourceCache.DownloadSprite(url, StartPanel.Instance, sprite => { answers++; downloaded = sprite; });
            game.Run("wait 0.1");
            // A failed download still calls back exactly once, with null.
            Assert.Equal(1, answers);
            Assert.Null(downloaded);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Replace("dog.png", string.Empty));
            listener.Start();
            // The background loop answers every request with a 3 × 2 header until the listener
            // stops.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.OutputStream.Write(Png(3, 2), 0, 24);
                    context.Response.Close();
                }
            });
            // Two downloads of the same URL each get their own callback, bringing the total to
            // three, and both sprites carry the served size.
            ResourceCache.DownloadSprite(url, StartPanel.Instance, sprite => { answers++; downloaded = sprite; });
            ResourceCache.DownloadSprite(url, StartPanel.Instance, sprite => { answers++; again = sprite; });
            game.Run("wait 0.1");
            listener.Stop();
            Assert.Equal(3, answers);
            Assert.Equal(3f, downloaded.rect.width);
            Assert.Equal(2f, again.rect.height);

            string folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllBytes(Path.Combine(folder, "Girl_01.png"), Png(4, 4));
            File.WriteAllBytes(Path.Combine(folder, "Real_02.png"), Png(5, 5));
            // Once the temporary folder is set as the bundle, both sprite paths below resolve to
            // the files written into it.
            ResourceCache.SetBundle(AssetBundle.LoadFromFile(folder));
            Assert.Equal(4f, ResourceCache.Load<Sprite>("Sprites/Girls/Girl01/Girl_01").rect.width);
            Assert.Equal(5f, ResourceCache.Load<Sprite>("Sprites/Girls/Real", "Real_02").rect.width);
        }
    }

    [Fact]
    public void DevicePiecesRootUtilDragThresholdAndDebugLines()
    {
        using (Game game = new Game())
        {
            // IsDeviceRooted must agree with whether an su file exists in any of these folders on
            // the machine running the test.
            Assert.Equal(new[] { "/system/bin", "/system/xbin", "/sbin", "/bin", "/usr/bin" }.Any(f => File.Exists(f + "/su")), RootUtil.IsDeviceRooted());

            Engine.Dpi = 326f;
            EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
            events.gameObject.AddComponent<PhysicalDragThreshold>();
            game.Run("wait 0.02");
            // At 326 dpi, PhysicalDragThreshold must set the event system's pixel threshold to 64
            // after one update.
            Assert.Equal(64, events.pixelDragThreshold);

            for (int i = 0; i < 22; i++)
                NGUIDebug.Log("line " + i);
            string printed = game.Run("wait 0.02");
            // After 22 logged lines the newest is printed and the oldest has been dropped.
            Assert.Contains("gui: line 21\n", printed);
            Assert.DoesNotContain("gui: line 0\n", printed);
        }
    }

    [Fact]
    public void APanelSlidesInAndOutAndEndsExactlyInPlace()
    {
        using (Game game = new Game())
        {
            SlidingPanel panel = new GameObject("Panel").AddComponent<SlidingPanel>();
            game.Run("wait 0.02");
            // A new panel starts inactive.
            Assert.False(panel.gameObject.activeSelf);
            panel.Show();
            game.Run("wait 0.1");
            // 0.1 s after Show, the panel is part way up from -1500 and still in the Showing
            // state.
            Assert.InRange(panel.transform.localPosition.y, -1499f, -1f);
            Assert.Equal(BasePanel.eState.Showing, panel.State);
            game.Run("wait 0.2");
            // By 0.3 s it sits exactly at 0 and reports Show, so the slide ends on its target
            // instead of close to it.
            Assert.Equal(0f, panel.transform.localPosition.y);
            Assert.Equal(BasePanel.eState.Show, panel.State);
            panel.Hide();
            game.Run("wait 0.3");
            // Hide slides it back to exactly -1500 and deactivates it.
            Assert.Equal(-1500f, panel.transform.localPosition.y);
            Assert.False(panel.gameObject.activeSelf);
        }
    }

    [Fact]
    public void MessagePopupRunsTheHandlerOfTheButtonPressedOnce()
    {
        using (Game game = Game.AtMenu())
        {
            int ok = 0, cancel = 0;
            MessagePopup.Show("Sure?", MessagePopup.eButtonStyle.OKCancel, () => ok++, () => cancel++);
            Assert.Contains("MessagePopup/Box/Cancel: button", game.Screen());
            // Cancel runs only the cancel handler; the OK press after it does nothing, as the
            // popup has closed.
            game.Run("press MessagePopup/Box/Cancel", "press MessagePopup/Box/OK", "wait 1");
            Assert.Equal(0, ok);
            Assert.Equal(1, cancel);

            MessagePopup.Show("Done", () => ok++);
            string screen = game.Screen();
            Assert.Contains("MessagePopup/Box/Message: \"Done\"", screen);
            Assert.DoesNotContain("MessagePopup/Box/Cancel", screen);
            // The two-argument Show gives one OK button whose handler runs once; a second press
            // finds the popup gone.
            Assert.Contains("not on screen", game.Run("press MessagePopup/Box/OK", "wait 1", "press MessagePopup/Box/OK"));
            Assert.Equal(1, ok);
            Assert.Equal(1, cancel);
        }
    }
}
