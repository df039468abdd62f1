using System.IO;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    public class BootTests
    {
        [Fact]
        public void GameCore_waits_for_the_main_obb_then_loads_Title_and_survives_it()
        {
            Host.Fresh();
            GameCore core = Host.Place<GameCore>("GameCore", c => c.bundleversion = "1.0.1");

            UnityHost.RunSeconds(5f);
            Assert.NotEqual("Title", SceneMgr.CurrentScene);
            Assert.Equal(1, GooglePlayDownloader.FetchCount);
            Assert.Equal("1.0.1", ResourcesMgr.version);

            Directory.CreateDirectory(GooglePlayDownloader.ExpansionFolder);
            File.WriteAllText(Path.Combine(GooglePlayDownloader.ExpansionFolder, "main.1.com.example.animus2.obb"), "");
            UnityHost.RunSeconds(1.5f);

            Assert.Equal("Title", SceneMgr.CurrentScene);
            Assert.True(core);
            Assert.Same(core, GameCore.Instance);
        }
    }
}
