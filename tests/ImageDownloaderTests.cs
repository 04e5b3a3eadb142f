/*
 * Tests ImageDownloader's Manager against a local game server on a free port, serving a temporary
 * folder. The folder holds a real banner copied in as banner.png and a text file named notes.png.
 * Download starts a fetch and steps up to 60 frames until the handler finishes. The tests then
 * check the texture, the cached copy under DataPath, and how many requests the server saw. Dispose
 * stops the server and deletes the folder.
 */
using System.IO;
using ImageDownloader;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ImageDownloaderTests : Play
    {
        /// <summary>
        /// A fresh folder per test instance, so no test sees another's files.
        /// </summary>
        readonly string serverData = Path.Combine(Path.GetTempPath(), "server-" + System.Guid.NewGuid().ToString("N"));
        readonly GameServer.Server server;

        public ImageDownloaderTests()
        {
            Directory.CreateDirectory(Path.Combine(serverData, "img"));
            // A known image, so its size (256 by 64) can be checked.
            File.Copy(Path.Combine(GameServer.Server.DefaultDataRoot, "img", "event_banner_0001.png"), Path.Combine(serverData, "img", "banner.png"));
            // A .png name whose bytes are plain text, not an image.
            File.WriteAllText(Path.Combine(serverData, "img", "notes.png"), "this is not an image");
            server = new GameServer.Server(FreePort(), serverData).Start();
        }

        ImageHandler Download(string file)
        {
            ImageHandler handler = Manager.Download(file, "img", server.Root + "img/" + file);
            // Fails the test if the handler has not finished within 60 frames.
            Assert.True(Engine.RunUntil(() => handler.IsFinish, 60));
            return handler;
        }

        [Fact]
        public void DownloadsCachesAndServesTheCacheAfterwards()
        {
            ImageHandler first = Download("banner.png");
            Assert.True(first.IsSucceed);
            Assert.Equal(256, first.ImageTexture.width);
            Assert.Equal(64, first.ImageTexture.height);
            // The cached file is byte-for-byte the served one.
            Assert.Equal(File.ReadAllBytes(Path.Combine(serverData, "img", "banner.png")), File.ReadAllBytes(Path.Combine(DataPath, "img", "banner.png")));

            ImageHandler second = Download("banner.png");
            Assert.True(second.IsSucceed);
            Assert.Equal(256, second.ImageTexture.width);
            // The second request was served from the cache, so the server logged only the first.
            Assert.Single(server.Requests);
        }

        [Fact]
        public void AFailedAddressFinishesWithoutATexture()
        {
            ImageHandler handler = Download("missing.png");
            Assert.False(handler.IsSucceed);
            Assert.Null(handler.ImageTexture);
            // A failed address finishes unsucceeded, with no texture and nothing written to the
            // cache.
            Assert.False(File.Exists(Path.Combine(DataPath, "img", "missing.png")));
        }

        [Fact]
        public void AReplyThatIsNotAnImageFinishesWithTheBlankTextureUncached()
        {
            ImageHandler handler = Download("notes.png");
            Assert.True(handler.IsSucceed);
            // Bytes that do not decode still count as success, but they give a 1-pixel-wide
            // texture and are not written to the cache.
            Assert.Equal(1, handler.ImageTexture.width);
            Assert.False(File.Exists(Path.Combine(DataPath, "img", "notes.png")));
        }

        public override void Dispose()
        {
            // The server is stopped before its folder is deleted, and then the base harness is
            // disposed.
            server.Dispose();
            Directory.Delete(serverData, true);
            base.Dispose();
        }
    }
}
