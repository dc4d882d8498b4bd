/*
 * Unit tests for the PC client's theming, weather display, windowless controls, password box,
 * capture selection and play list. Theme tests change static ThemeManager state: the themes
 * folder, the current theme, and the styles that theme pushes settings to. Each test points
 * ThemesDirectory at a throw-away folder built by MakeThemes, then calls ApplyTheme. Dispose then
 * restores the folder and the default theme. The other regions build controls or collections
 * directly and drive them through public members, or through the Host panel that raises mouse
 * events without a visible window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.MusicPlayer;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Pc.XControlStyle;

namespace Zenmevio.Tests
{
    /// <summary>
    /// xUnit runs the tests of one named collection one after another, so no two tests touch the
    /// static theme state at the same time.
    /// </summary>
    [Collection("Theme")]
    public class PcControlsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this field holds the folder that was in
        /// effect before that test changed it.
        /// </summary>
        readonly string _themes = ThemeManager.ThemesDirectory;

        // the theme is shared by the program's styles: the real one is back after each test
        public void Dispose()
        {
            // The folder is restored before the default theme is applied, because ApplyTheme loads
            // from whatever ThemesDirectory holds at the time.
            ThemeManager.ThemesDirectory = _themes;
            ThemeManager.ApplyTheme(ThemeManager.DefaultThemeName);
        }

        #region theme
        /// <summary>
        /// Builds a uniquely named folder under the temp path with two themes. "default" holds only
        /// a MainWindow element, so no control style finds its element there. "blue" holds the XML
        /// the caller passes in. It returns the folder for ThemesDirectory.
        /// </summary>
        private static string MakeThemes(string themeXml)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenmevio-themes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "default"));
            File.WriteAllText(Path.Combine(Path.Combine(dir, "default"), ThemeManager.ConfigFileName),
                "<Theme><MainWindow/></Theme>");
            Directory.CreateDirectory(Path.Combine(dir, "blue"));
            File.WriteAllText(Path.Combine(Path.Combine(dir, "blue"), ThemeManager.ConfigFileName), themeXml);
            return dir;
        }

        [Fact]
        public void Applying_a_theme_hands_each_registered_style_its_element_and_resets_the_others()
        {
            ThemeManager.ThemesDirectory = MakeThemes("<Theme name=\"Blue\"><XTextBox BorderColor=\"10,20,30\"/></Theme>");
            // The style is never added to ThemeManager by hand; the test expects the theme to
            // reach it anyway once it has been constructed.
            XTextBoxStyle style = new XTextBoxStyle();
            int changed = 0;
            style.StyleChanged += (s, e) => changed++;

            ThemeManager.ApplyTheme("blue");
            Assert.Equal("blue", ThemeManager.ThemeName);
            Assert.True(style.UseTheme);
            Assert.Equal(Color.FromArgb(10, 20, 30), style.BorderColor);

            // The default theme has no XTextBox element, so the style drops UseTheme and its
            // border colour moves away from the blue value. The two ApplyTheme calls give two
            // StyleChanged events.
            ThemeManager.ApplyTheme(ThemeManager.DefaultThemeName);
            Assert.False(style.UseTheme);
            Assert.NotEqual(Color.FromArgb(10, 20, 30), style.BorderColor);
            Assert.Equal(2, changed);
        }

        [Fact]
        public void A_missing_theme_throws_and_keeps_the_current_one_so_the_caller_can_fall_back()
        {
            ThemeManager.ThemesDirectory = MakeThemes("<Theme><XTextBox/></Theme>");
            ThemeManager.ApplyTheme("blue");

            // Loading a theme with no folder must throw before the current name changes.
            // GetThemeName turns an unknown name into the default name, so a caller can recover
            // after catching.
            Assert.ThrowsAny<Exception>(() => ThemeManager.ApplyTheme("gone"));
            Assert.Equal("blue", ThemeManager.ThemeName);
            Assert.Equal(ThemeManager.DefaultThemeName, ThemeManager.GetThemeName("gone"));
            Assert.Equal("blue", ThemeManager.GetThemeName("blue"));
        }

        [Fact]
        public void The_theme_list_puts_the_default_theme_first_under_its_display_name()
        {
            ThemeManager.ThemesDirectory = MakeThemes("<Theme name=\"Blue\"/>");
            // Themes maps display names to folder names. Enumerating it shows its order, and the
            // first entry must be the default folder. The "blue" folder is listed under its name
            // attribute "Blue".
            List<KeyValuePair<string, string>> themes = new List<KeyValuePair<string, string>>(ThemeManager.Themes);

            Assert.Equal("default", themes[0].Value);
            Assert.Equal("blue", ThemeManager.Themes["Blue"]);
        }

        [Fact]
        public void Changing_the_theme_colour_reaches_every_registered_style()
        {
            XComboBoxStyle style = new XComboBoxStyle();
            int colorChanged = 0;
            style.ColorChanged += (s, e) => colorChanged++;

            // The test expects one ColorChanged event on the style for a single ChangeThemeColor
            // call.
            ThemeManager.ChangeThemeColor(120, 1.2, 0.05);

            Assert.Equal(1, colorChanged);
        }

        /// <summary>
        /// Multiplies the row vector (r, g, b, 1, 1) by the 5×5 matrix and keeps the first three
        /// columns. Row 3 is weighted by the alpha of 1, and row 4 adds the constant offsets set by
        /// TranslateColors.
        /// </summary>
        private static float[] Apply(QColorMatrix q, float r, float g, float b)
        {
            System.Drawing.Imaging.ColorMatrix m = q.m;
            float[] v = { r, g, b, 1, 1 };
            float[] o = new float[3];
            for (int j = 0; j < 3; j++)
                for (int i = 0; i < 5; i++)
                    o[j] += v[i] * m[i, j];
            return o;
        }

        [Fact]
        public void The_theme_colour_matrix_turns_hue_keeps_greys_and_shifts_and_desaturates()
        {
            QColorMatrix hue = new QColorMatrix();
            // A 120° hue turn maps pure red (1,0,0) to pure green (0,1,0). A grey (0.5,0.5,0.5)
            // has no hue, so it stays where it is.
            hue.RotateHue(120);
            float[] red = Apply(hue, 1, 0, 0);
            Assert.Equal(0f, red[0], 3);
            Assert.Equal(1f, red[1], 3);
            Assert.Equal(0f, red[2], 3);
            float[] grey = Apply(hue, 0.5f, 0.5f, 0.5f);
            Assert.Equal(0.5f, grey[0], 3);
            Assert.Equal(0.5f, grey[2], 3);

            QColorMatrix steps = new QColorMatrix();
            // With Append, each operation applies after the ones before it. So 0.1 is added to
            // each channel first, giving (1.0, 0.2, 0.2), and then saturation 0 collapses that to
            // one luminance value.
            steps.TranslateColors(0.1f, System.Drawing.Drawing2D.MatrixOrder.Append);
            steps.SetSaturation(0f, System.Drawing.Drawing2D.MatrixOrder.Append);
            float[] flat = Apply(steps, 0.9f, 0.1f, 0.1f);
            Assert.Equal(flat[0], flat[1], 3);
            Assert.Equal(flat[1], flat[2], 3);
            // Luminance weights 0.3086, 0.6094 and 0.0820 applied to (1.0, 0.2, 0.2) give 0.3086 +
            // 0.6914 × 0.2 ≈ 0.4469 in every channel.
            Assert.Equal(0.3086f * 1.0f + (0.6094f + 0.0820f) * 0.2f, flat[0], 3);
        }

        [Fact]
        public void Theme_colours_read_as_rgb_argb_html_or_name_and_anything_else_is_empty()
        {
            Assert.Equal(Color.FromArgb(1, 2, 3), ThemeManager.GetColor("1,2,3"));
            // Four numbers are read with alpha first, then red, green and blue. A non-number such
            // as "x" in any part, or empty input, gives Color.Empty rather than an exception.
            Assert.Equal(Color.FromArgb(4, 1, 2, 3), ThemeManager.GetColor("4,1,2,3"));
            Assert.Equal(Color.FromArgb(255, 0, 16), ThemeManager.GetColor("#FF0010"));
            Assert.Equal(Color.Empty, ThemeManager.GetColor("1,x,3"));
            Assert.Equal(Color.Empty, ThemeManager.GetColor(""));
        }

        [Fact]
        public void An_image_strip_is_cut_row_by_row_into_equal_frames()
        {
            using (Bitmap strip = new Bitmap(30, 20))
            {
                using (Graphics g = Graphics.FromImage(strip))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, 10, 0, 10, 10);
                }
                // Cutting a 30×20 strip into 3 columns and 2 rows gives 10×10 frames numbered
                // across each row first. The blue square at x 10–20 in the top row is frame 1.
                // Frame 4, the middle of the bottom row, stays red.
                ImageList list = ThemeManager.GetImageList(strip, 3, 2, false);

                Assert.Equal(6, list.Images.Count);
                Assert.Equal(new Size(10, 10), list.ImageSize);
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)list.Images[1]).GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)list.Images[4]).GetPixel(5, 5).ToArgb());
            }
        }
        #endregion

        #region weather
        [Fact]
        public void A_forecast_is_shown_with_its_texts_and_nothing_shows_without_one()
        {
            WelreTia.WeatherInfo info = new WelreTia.WeatherInfo("小雨", "12~18℃", "东风", "3", "0");
            // The UI info object is disposable, so the using block releases it.
            using (WeatherUIInfo ui = WeatherHelper.GetTodayUIInfo(info, new DateTime(2026, 12, 13), true))
            {
                Assert.Equal("小雨", ui.DisplayDesc);
                Assert.Equal("12~18℃", ui.DisplayTemp);
                // The wind power "3" is shown with the unit 级 appended. The test expects no first
                // description image for this forecast.
                Assert.Equal("3级", ui.DisplayWindPower);
                Assert.Null(ui.DisplayDescFirstImg);
            }
            // DateTime.MinValue stands for no date, and the helper returns null instead of a UI
            // object. A null forecast for tomorrow also gives null.
            Assert.Null(WeatherHelper.GetTodayUIInfo(info, DateTime.MinValue, true));
            Assert.Null(WeatherHelper.GetTomorrowUIInfo(null));
            Assert.Equal("星期日", WeatherHelper.GetDisplayWeek(new DateTime(2026, 12, 13)));
        }
        #endregion

        #region colour track bar
        [Fact]
        public void The_colour_track_bar_keeps_its_value_in_range_and_reports_each_change()
        {
            ChangeColorTrackBar bar = new ChangeColorTrackBar();
            bar.Maximum = 15;
            bar.Minimum = -15;
            List<decimal> seen = new List<decimal>();
            bar.ValueChanged += (s, v) => seen.Add(v);

            // 40 is clamped to the maximum of 15 and reported. Setting 15 again changes nothing,
            // so no event fires. −20 is clamped to −15 and reported, giving exactly [15, −15].
            bar.Value = 40;
            bar.Value = 15;
            bar.Value = -20;

            Assert.Equal(-15, bar.Value);
            Assert.Equal(new decimal[] { 15, -15 }, seen.ToArray());
        }
        #endregion

        #region windowless controls
        /// <summary>
        /// A Panel subclass that exposes the protected OnMouseClick and OnMouseMove, so tests can
        /// raise mouse events without showing a form.
        /// </summary>
        private class Host : Panel
        {
            public void ClickAt(int x, int y)
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public void MoveTo(int x, int y)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
            }
        }

        [Fact]
        public void A_click_on_the_host_reaches_the_first_visible_windowless_control_under_it()
        {
            Host host = new Host();
            host.Size = new Size(200, 100);
            // The collection is constructed with the host panel; the tests then expect it to
            // receive the host's mouse and size events.
            WndlessControlCollection col = new WndlessControlCollection(host);
            WndlessLinkLabel front = new WndlessLinkLabel();
            front.Bounds = new Rectangle(10, 10, 50, 20);
            WndlessLinkLabel back = new WndlessLinkLabel();
            back.Bounds = new Rectangle(10, 10, 100, 20);
            WndlessLinkLabel hidden = new WndlessLinkLabel();
            hidden.Bounds = new Rectangle(120, 10, 50, 20);
            hidden.Visible = false;
            col.Add(front);
            col.Add(back);
            col.Add(hidden);
            List<string> clicks = new List<string>();
            front.Click += (s, e) => clicks.Add("front");
            back.Click += (s, e) => clicks.Add("back");
            hidden.Click += (s, e) => clicks.Add("hidden");

            // At (20,15) both front and back contain the point, but only front, the earlier one
            // added, gets the click. At (80,15) only back's wider bounds match. At (130,15) only
            // the hidden label matches, and because it is invisible nobody gets the click.
            host.ClickAt(20, 15);
            host.ClickAt(80, 15);
            host.ClickAt(130, 15);

            Assert.Equal(new[] { "front", "back" }, clicks.ToArray());
        }

        [Fact]
        public void Hovering_a_link_label_gives_the_host_its_hand_cursor_and_leaving_takes_it_back()
        {
            Host host = new Host();
            host.Size = new Size(200, 100);
            WndlessControlCollection col = new WndlessControlCollection(host);
            WndlessLinkLabel link = new WndlessLinkLabel();
            link.Bounds = new Rectangle(10, 10, 50, 20);
            col.Add(link);

            host.MoveTo(20, 15);
            Assert.True(link.MouseHovered);
            Assert.Equal(Cursors.Hand, host.Cursor);

            // (150,80) lies outside the link, so the hover ends and the host's cursor goes back to
            // the default.
            host.MoveTo(150, 80);
            Assert.False(link.MouseHovered);
            Assert.Equal(Cursors.Default, host.Cursor);
        }

        [Fact]
        public void Resizing_the_host_moves_right_anchored_and_stretches_left_right_anchored_controls()
        {
            Host host = new Host();
            host.Size = new Size(200, 100);
            WndlessControlCollection col = new WndlessControlCollection(host);
            WndlessLabel right = new WndlessLabel();
            right.Bounds = new Rectangle(150, 10, 40, 20);
            right.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WndlessLabel both = new WndlessLabel();
            both.Bounds = new Rectangle(10, 40, 100, 20);
            both.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            col.Add(right);
            col.Add(both);

            // The host grows by 50 pixels in width. The right-anchored label keeps its gap to the
            // right edge (x 150 → 200). The label anchored left and right keeps both gaps, so it
            // widens (width 100 → 150).
            host.Size = new Size(250, 100);

            Assert.Equal(new Rectangle(200, 10, 40, 20), right.Bounds);
            Assert.Equal(new Rectangle(10, 40, 150, 20), both.Bounds);
        }

        [Fact]
        public void Adding_text_items_to_an_auto_sized_label_widens_it()
        {
            WndlessLabel label = new WndlessLabel();
            label.AutoSize = true;
            label.Items.Add("等级：");
            int one = label.Width;
            // The second item uses the overload that takes a colour. With AutoSize on, each added
            // item must increase Width.
            label.Items.Add("12", Color.Red);

            Assert.True(one > 0);
            Assert.True(label.Width > one);
            Assert.Equal(2, label.Items.Count);
        }

        [Fact]
        public void A_score_badge_painted_offscreen_is_drawn_in_the_given_bounds()
        {
            WndlessScorePictureBox box = new WndlessScorePictureBox();
            // One new bitmap is passed to all four medal setters, then the bitmap read back from
            // CopperImage is filled red. The red check therefore shows that a medal was drawn, not
            // which kind.
            box.CupImage = box.GoldenImage = box.SilverImage = box.CopperImage = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(box.CopperImage))
                g.Clear(Color.Red);
            box.Bounds = new Rectangle(0, 0, 134, 16);
            box.ScoreLevel = 1; // one copper medal
            Bitmap shot = new Bitmap(200, 50);

            using (Graphics g = Graphics.FromImage(shot))
                box.PaintDirectly(g, new Rectangle(40, 20, 134, 16));

            Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(45, 25).ToArgb());
            Assert.Equal(0, shot.GetPixel(5, 5).A);
            // Painting offscreen must leave the control's own Bounds unchanged.
            Assert.Equal(new Rectangle(0, 0, 134, 16), box.Bounds);
        }
        #endregion

        #region image button
        [Fact]
        public void An_image_button_sizes_to_its_image_only_when_told_to()
        {
            ImageButton button = new ImageButton();
            button.NormalBackgroundImage = new Bitmap(30, 20);
            button.Size = new Size(75, 25);

            // With AutoSizeToImage off, the 75×25 size set by hand stays. Turning it on snaps the
            // size to the 30×20 normal background image.
            button.AutoSizeToImage = false;
            Assert.Equal(new Size(75, 25), button.Size);
            button.AutoSizeToImage = true;
            Assert.Equal(new Size(30, 20), button.Size);
        }
        #endregion

        #region sign-in password box
        private static string FakeDigest(string userId, byte[] password)
        {
            return (userId ?? "") + ":" + System.Text.Encoding.UTF8.GetString(password).ToUpperInvariant();
        }

        [Fact]
        public void A_typed_password_leaves_the_box_only_as_its_digest_with_and_without_the_user_id()
        {
            XPasswordEdit box = new XPasswordEdit();
            box.DoEncrypt = FakeDigest;
            box.UserID = "900001";
            box.AppendText("secret");

            Assert.False(box.AutoInputed);
            // Text holds the digest with the user id, and TempText holds it with no user id.
            // FakeDigest yields ":SECRET" whether the box passes null or an empty id.
            Assert.Equal("900001:SECRET", box.Text);
            Assert.Equal(":SECRET", box.TempText);
        }

        [Fact]
        public void A_saved_password_comes_back_unchanged_until_the_user_edits_the_box()
        {
            XPasswordEdit box = new XPasswordEdit();
            box.DoEncrypt = FakeDigest;
            box.UserID = "900001";
            // A stored digest is put in Text, and IsPasswordV3 is set after it; the box should
            // then count the text as filled in automatically and return it unchanged.
            box.Text = "SAVEDDIGEST";
            box.IsPasswordV3 = true;

            Assert.True(box.AutoInputed);
            Assert.Equal("SAVEDDIGEST", box.Text);
            Assert.Equal("SAVEDDIGEST", box.TempText);

            // Any typing ends the auto-input state and the V3 flag, so Text becomes a new digest
            // of what was typed.
            box.AppendText("x");

            Assert.False(box.AutoInputed);
            Assert.False(box.IsPasswordV3);
            Assert.NotEqual("SAVEDDIGEST", box.Text);
        }
        #endregion

        #region screen capture selection
        [Fact]
        public void A_selection_rectangle_with_negative_sides_is_normalized_from_its_far_corner()
        {
            Rectangle rc = new Rectangle(50, 40, -30, -20);
            RectTracker.NormalizeRect(ref rc);
            // A negative width or height means the rectangle was dragged from its far corner.
            // (50,40) with −30 and −20 becomes x 20, y 20, width 30, height 20.
            Assert.Equal(new Rectangle(20, 20, 30, 20), rc);
        }

        [Fact]
        public void The_tracker_finds_its_corner_handles_before_its_body()
        {
            using (Form owner = new Form())
            {
                RectTracker tracker = new RectTracker(owner);
                tracker.TrueRect = new Rectangle(100, 100, 200, 100);
                // Handle rectangles are computed from TrueRect only when RefreshHandleRects is
                // called; that happens here, before any hit test.
                tracker.RefreshHandleRects(tracker.TrueRect);

                Assert.Equal(RectTracker.TrackerHit.hitTopLeft, tracker.HitTest(new Point(100, 100)));
                // The bottom-right corner is at (300,200), since 100 + 200 = 300 and 100 + 100 =
                // 200. A point on a corner must hit the handle before the body.
                Assert.Equal(RectTracker.TrackerHit.hitBottomRight, tracker.HitTest(new Point(300, 200)));
                Assert.Equal(RectTracker.TrackerHit.hitMiddle, tracker.HitTest(new Point(150, 150)));
                Assert.Equal(RectTracker.TrackerHit.hitNothing, tracker.HitTest(new Point(10, 10)));
                Assert.False(tracker.SelectionIsEmpty());
            }
        }
        #endregion

        #region music items
        [Fact]
        public void The_play_list_reports_each_change_and_a_batch_edit_only_once()
        {
            MusicItemCollection items = new MusicItemCollection();
            int changed = 0, added = 0;
            items.ItemChanged += (s, e) => changed++;
            items.Added += (s, e) => added++;

            items.Add(new MusicItem("a.mp3"));
            // Between BeginEdit and EndEdit, adds are grouped. The first add outside a batch
            // raises Added and ItemChanged once each. The batch of two raises no Added and one
            // ItemChanged, at EndEdit, so the totals are 1 and 2.
            items.BeginEdit();
            items.Add(new MusicItem("b.mp3"));
            items.Add(new MusicItem("c.mp3"));
            items.EndEdit();

            Assert.Equal(3, items.Count);
            Assert.Equal(1, added);
            Assert.Equal(2, changed);
        }

        [Fact]
        public void The_song_after_the_last_follows_the_play_mode()
        {
            Random rnd = new Random(1);
            // The list has 3 songs and index 2 is the last one. Order stops with −1 when the
            // fourth argument is false and wraps to 0 when it is true. Cyc always wraps.
            // SingleRepeat repeats 2 unless the flag is set, and then it moves on to 0.
            Assert.Equal(-1, MusicPlayerPanel.NextIndex(2, 3, PlayMode.Order, false, rnd));
            Assert.Equal(0, MusicPlayerPanel.NextIndex(2, 3, PlayMode.Order, true, rnd));
            Assert.Equal(0, MusicPlayerPanel.NextIndex(2, 3, PlayMode.Cyc, false, rnd));
            Assert.Equal(2, MusicPlayerPanel.NextIndex(2, 3, PlayMode.SingleRepeat, false, rnd));
            Assert.Equal(0, MusicPlayerPanel.NextIndex(2, 3, PlayMode.SingleRepeat, true, rnd));
            // With a seeded Random, the random mode must never pick the song that is playing now,
            // over 20 draws.
            for (int i = 0; i < 20; i++)
                Assert.NotEqual(1, MusicPlayerPanel.NextIndex(1, 3, PlayMode.Random, false, rnd));
            // An empty list has no next song, so −1 comes back.
            Assert.Equal(-1, MusicPlayerPanel.NextIndex(-1, 0, PlayMode.Cyc, false, rnd));
        }

        [Fact]
        public void Inserting_a_range_skips_null_entries_and_keeps_the_rest_together()
        {
            MusicItemCollection items = new MusicItemCollection();
            items.Add(new MusicItem("a.mp3"));
            items.Add(new MusicItem("d.mp3"));

            // The null in the middle is dropped, and b and c go in side by side at index 1, ahead
            // of d.
            items.InsertRange(1, new List<MusicItem> { new MusicItem("b.mp3"), null, new MusicItem("c.mp3") });

            Assert.Equal(new[] { "a.mp3", "b.mp3", "c.mp3", "d.mp3" },
                new[] { items[0].URL, items[1].URL, items[2].URL, items[3].URL });
        }
        #endregion
    }
}
