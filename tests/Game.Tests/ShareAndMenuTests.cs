/*
 * Tests screenshot sharing, the demo GUI menus, the text gradient and the loading lights, each on
 * a fresh Session. Time-driven work is advanced with Player.Run, and results are read from
 * callback counters, screen text, log lines and whether objects are active. The nested Png reader
 * decodes the written screenshots so pixel rows can show where the blue banner ends.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>Screenshot sharing, the demo menus, the text gradient and the loading lights.</summary>
    public class ShareAndMenuTests
    {
        /// <summary>A PNG as written by the sharing code (8-bit RGBA, no row filters): width, height, pixel at x, y from the top.</summary>
        sealed class Png
        {
            public int Width, Height;
            /// <summary>
            /// Inflated image data: each row is one filter byte followed by Width × 4 RGBA bytes,
            /// which the indexer relies on.
            /// </summary>
            byte[] raw;

            public Png(string path)
            {
                byte[] b = File.ReadAllBytes(path);
                var idat = new MemoryStream();
                // Starts at 8 to skip the PNG signature; each chunk is a 4-byte big-endian length,
                // a 4-byte type, the data and a 4-byte CRC, hence the step of 12 + len.
                for (int at = 8; at < b.Length;)
                {
                    int len = (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
                    string type = System.Text.Encoding.ASCII.GetString(b, at + 4, 4);
                    if (type == "IHDR")
                    {
                        Width = (b[at + 8] << 24) | (b[at + 9] << 16) | (b[at + 10] << 8) | b[at + 11];
                        Height = (b[at + 12] << 24) | (b[at + 13] << 16) | (b[at + 14] << 8) | b[at + 15];
                    }
                    // Image data can be split over several IDAT chunks, and the zlib stream runs
                    // across them, so all are joined before inflating.
                    if (type == "IDAT") idat.Write(b, at + 8, len);
                    at += 12 + len;
                }
                idat.Position = 0;
                var output = new MemoryStream();
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(output);
                raw = output.ToArray();
            }

            public string this[int x, int y]
            {
                get
                {
                    // Skips y whole rows plus the row's filter byte; with Width 540 a row is 2161
                    // bytes, so pixel (2, 1) starts at 2161 + 1 + 8 = 2170. Alpha is left out of
                    // the result.
                    int at = y * (1 + Width * 4) + 1 + x * 4;
                    return raw[at] + "," + raw[at + 1] + "," + raw[at + 2];
                }
            }
        }

        const string Blue = "51,153,255";

        [Fact]
        public void ShotScreenStampsTheBannerOverTheBottomRowsAndShareAnswersOkOrFail()
        {
            using var s = new Session();
            string path = Path.Combine(s.Data, "lastss.png");
            int ok = 0, fail = 0, shot = 0;
            // A second start while the first is still pending is refused; the capture itself
            // happens only once Run advances the player, which is when the shot callback fires.
            Assert.True(Share.FKSDK.Instance.StartShotScreen(() => ok++, () => fail++, () => shot++, false));
            Assert.False(Share.FKSDK.Instance.StartShotScreen(null, null, null, true));
            s.Player.Run(1);
            Assert.Equal(1, shot);
            // picDefault (540×960 white) under default1 (500×200 blue) scaled to the 1080 screen width: 432 rows.
            var png = new Png(path);
            Assert.Equal((540, 960), (png.Width, png.Height));
            Assert.Equal(Blue, png[0, 959]);
            // 200 × 1080 / 500 = 432 banner rows, so rows 528 to 959 are blue and row 527 is the
            // first white one above.
            Assert.Equal(Blue, png[539, 960 - 432]);
            Assert.Equal("255,255,255", png[539, 960 - 433]);

            // The screen itself (black: no renderer) this time.
            Assert.True(Share.FKSDK.Instance.StartShotScreen(() => ok++, () => fail++, () => shot++, true));
            s.Player.Run(1);
            png = new Png(path);
            Assert.Equal((1080, 1920), (png.Width, png.Height));
            // In the 1920-row screen capture the banner likewise starts 432 rows up, at row 1488.
            Assert.Equal(Blue, png[1079, 1920 - 432]);
            Assert.Equal("0,0,0", png[1079, 1920 - 433]);

            // A capture whose file can't be written ends, and the next one runs.
            File.Delete(path);
            // A directory at the file's path makes the write fail.
            Directory.CreateDirectory(path);
            Assert.True(Share.FKSDK.Instance.StartShotScreen(null, null, null, false));
            s.Player.Run(1);
            Directory.Delete(path);
            Assert.True(Share.FKSDK.Instance.StartShotScreen(() => ok++, () => fail++, null, false));
            s.Player.Run(1);
            // The file reappearing shows the capture after the failed one still ran.
            Assert.True(File.Exists(path));

            // "Success" counts ok and "Cancel" counts fail; since the totals are one each, none of
            // the captures above called either callback.
            Share.FKSDK.Instance.ShareCallBack("Success");
            Share.FKSDK.Instance.ShareCallBack("Cancel");
            Assert.Equal((1, 1), (ok, fail));
        }

        [Fact]
        public void IosShareCapturesTheScreenOnce()
        {
            using var s = new Session();
            string path = Path.Combine(s.Data, "Screenshot.png");
            Share.FKSDK.Instance.OnIosShareImage();
            // This path writes Screenshot.png rather than lastss.png.
            Assert.Equal((1080, 1920), (new Png(path).Width, new Png(path).Height));
            File.Delete(path);
            Share.FKSDK.Instance.OnIosShareImage();
            // After the first capture, later calls write nothing.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void DemoMenusLoadTheirScenesOrLogThoseNotInTheBuild()
        {
            using var s = new Session(scene: "Entry");
            Assert.Contains("gui buttons: AnalyticsEntry | Push | Social", s.Screen);
            s.Do("gui Push", "gui Social");
            // Scenes missing from the build settings only produce these log lines; the menu
            // carries on.
            Assert.True(s.Logged("Scene 'PushDemo' couldn't be loaded because it has not been added to the build settings"));
            Assert.True(s.Logged("Scene 'SocialDemo' couldn't be loaded"));
            s.Do("gui AnalyticsEntry");
            Assert.Contains("gui buttons: Dplus | Game | back", s.Screen);
            s.Do("gui Dplus", "gui back");
            Assert.True(s.Logged("Scene 'Dplus' couldn't be loaded"));
            // This line is expected after pressing back, so back tries to load that scene.
            Assert.True(s.Logged("Scene 'UmengDemo' couldn't be loaded"));
            Assert.Contains("[UI_Lobby]", s.Do("gui Game"));
        }

        [Fact]
        public void GradientColoursTheTextByHeightAroundItsCenter()
        {
            using var s = new Session();
            var go = new GameObject("Title");
            go.AddComponent<Text>();
            var gradient = go.AddComponent<Gradient>();
            gradient.bottomColor = new Color32(0, 0, 0, 255);
            gradient.topColor = new Color32(200, 100, 0, 255);
            float[] heights = { 5, 10, 0, 2.5f };
            string Colours()
            {
                var vh = new VertexHelper();
                foreach (float y in heights) vh.AddVert(new UIVertex { position = new Vector3(0, y, 0), color = new Color32(255, 255, 255, 255) });
                gradient.ModifyMesh(vh);
                // Only the red channel is compared, where bottom is 0 and top is 200.
                return string.Join(" ", Enumerable.Range(0, heights.Length).Select(i => { var v = new UIVertex(); vh.PopulateUIVertex(ref v, i); return v.color.r; }));
            }
            // The half-way colour (100) sits at center; above it towards the top, below it towards the bottom.
            gradient.center = 0.25f;
            // Heights span 0 to 10, so center 0.25 falls at height 2.5, which gets 100; height 5
            // is a third of the way from there to the top, 100 + 100/3 = 133; 10 gets 200 and 0
            // gets 0.
            Assert.Equal("133 200 0 100", Colours());
            gradient.center = 0;
            // At the ends the whole text takes one colour: center 0 gives the bottom colour
            // everywhere, and center 1 gives the top colour.
            Assert.Equal("0 0 0 0", Colours());
            gradient.center = 1;
            Assert.Equal("200 200 200 200", Colours());
        }

        [Fact]
        public void LoadingLightsComeOnOneByOneThenGoOffTheSameWay()
        {
            using var s = new Session();
            UIManager.Instance.GetUI("UI_Loading", true);
            var states = new System.Collections.Generic.List<string>();
            // 120 frames of 1/30 s cover four seconds; a state is kept only when it differs from
            // the last, so states lists the distinct patterns in order.
            for (int frame = 0; frame < 120; frame++)
            {
                s.Player.Run(1f / 30);
                string state = string.Concat(Enumerable.Range(0, 8).Select(i => GamePlayer.Find("Canvas/UI_Loading/BG/Light" + i).activeSelf ? '1' : '0'));
                if (states.Count == 0 || states[^1] != state) states.Add(state);
            }
            // on runs 10000000 to 11111111 and off runs 01111111 to 00000000, with Light0 as the
            // first character.
            var on = Enumerable.Range(1, 8).Select(n => new string('1', n).PadRight(8, '0'));
            var off = Enumerable.Range(1, 8).Select(n => new string('0', n).PadRight(8, '1'));
            // The first 18 states are the full on and off sweeps, then the restart 10000000 and
            // 11000000.
            Assert.Equal(on.Concat(off).Concat(on.Take(2)), states.Take(18));
            Assert.Contains("[UI_Loading]", s.Screen);
        }
    }
}
