/*
 * Checks four client pieces on their own: CSVReader record splitting over in-memory text, the
 * id:visible parsing and saving of ChanelItemSetData, the growing delay and capped try counter of
 * AutoReconnect, and which mouse-ups on ContactInfoControl raise PictureMouseClick. The reconnect
 * constructor and the card's OnMouseUp are not public, so both are reached through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;
using Zenmevio.Client.Pc;

namespace Zenmevio.Tests
{
    public class CsvChannelAndReconnectTests
    {
        #region CSV import
        /// <summary>
        /// Wraps the text in a UTF-8 stream so the reader works as it would on a file, with its
        /// default separator and quote.
        /// </summary>
        private static CSVReader Csv(string text)
        {
            return new CSVReader(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)), Encoding.UTF8));
        }

        [Fact]
        public void Csv_reader_splits_records_and_keeps_quoted_separators_quotes_and_line_breaks()
        {
            // A quoted comma, doubled quotes and a quoted CRLF stay inside their fields, and the
            // CRLF comes back as a single \n; the final CRLF ends the third record without adding
            // an empty fourth.
            ArrayList rows = Csv("name,mobile\r\n\"Wang, Li\",\"say \"\"hi\"\"\"\r\n\"two\r\nlines\",x\r\n").readAll();

            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { "name", "mobile" }, (string[])rows[0]);
            Assert.Equal(new[] { "Wang, Li", "say \"hi\"" }, (string[])rows[1]);
            Assert.Equal(new[] { "two\nlines", "x" }, (string[])rows[2]);
        }

        [Fact]
        public void Csv_reader_skips_leading_lines_and_keeps_empty_trailing_fields()
        {
            // The last argument skips that many leading lines, so the header never comes out; the
            // trailing comma still yields an empty third field, and readNext gives null once input
            // ends.
            CSVReader reader = new CSVReader(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("header\r\na,b,\r\n"))), ',', '"', 1);
            Assert.Equal(new[] { "a", "b", "" }, reader.readNext());
            Assert.Null(reader.readNext());
        }
        #endregion

        #region channel visibility settings
        [Fact]
        public void Channel_settings_parse_id_visible_pairs_and_ignore_malformed_entries()
        {
            // Splitting on ';' gives four pieces, but the trailing empty one adds no item;
            // "broken" has no colon and still becomes an item, with a null id and visible left
            // true.
            List<ChanelItemSetData> items = ChanelItemSetData.FromStrings("a:True;b:false;broken;");

            Assert.Equal(3, items.Count);
            Assert.Equal("a", items[0].id);
            Assert.True(items[0].visible);
            Assert.False(items[1].visible);
            Assert.Null(items[2].id);
            Assert.True(items[2].visible);
            // A value that is no boolean word throws rather than being skipped.
            Assert.Throws<FormatException>(() => ChanelItemSetData.FromStrings("c:yes"));
        }

        [Fact]
        public void Channel_settings_save_only_entries_that_stand_for_a_channel()
        {
            List<ChanelItemSetData> items = ChanelItemSetData.FromStrings("a:True;");
            // The entry is read but not written back, so the saved text is empty.
            Assert.Equal(string.Empty, ChanelItemSetData.ToStrings(items));
        }
        #endregion

        #region auto reconnect
        private static AutoReconnect NewReconnect(int maxTryTime)
        {
            // The constructor is non-public; its one argument is the maximum number of attempts.
            return (AutoReconnect)Activator.CreateInstance(typeof(AutoReconnect),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { maxTryTime }, null);
        }

        [Fact]
        public void Reconnect_delay_grows_with_each_attempt()
        {
            using (AutoReconnect r = NewReconnect(10))
            {
                // Fifty reads per attempt sample the random delay against that attempt's range;
                // the last two ranges are equal, so the delay stops growing after the fourth
                // attempt.
                int[][] ranges = { new[] { 15, 44 }, new[] { 45, 74 }, new[] { 90, 149 }, new[] { 180, 299 }, new[] { 180, 299 } };
                foreach (int[] range in ranges)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        int interval = r.NextInterval;
                        Assert.InRange(interval, range[0], range[1]);
                    }
                    // A start counts one attempt and a stop without reset keeps the count, so the
                    // next loop checks the next range.
                    r.StartTimer();
                    r.StopTimer();
                }
            }
        }

        [Fact]
        public void Reconnect_stops_counting_after_the_last_attempt_until_it_is_reset()
        {
            using (AutoReconnect r = NewReconnect(2))
            {
                r.StartTimer();
                r.StopTimer();
                r.StartTimer();
                r.StopTimer();
                r.StartTimer();
                Assert.Equal(2, r._tryCounter);
                // With a limit of two, the third start left the counter at 2; passing true resets
                // it, so the next start counts from 1 again.
                r.StopTimer(true);
                Assert.Equal(0, r._tryCounter);
                r.StartTimer();
                Assert.Equal(1, r._tryCounter);
                r.StopTimer();
            }
        }
        #endregion
        #region contact card
        [Fact]
        public void Contact_card_reports_clicks_on_the_portrait_only()
        {
            using (ContactInfoControl card = new ContactInfoControl())
            {
                card.Size = new System.Drawing.Size(135, 184);
                int clicks = 0;
                card.PictureMouseClick += (s, e) => clicks++;
                // OnMouseUp is protected, so it is invoked by reflection; at 135 by 184 the point
                // 60,60 lies on the portrait and 60,170 below it, and a right click never counts.
                MethodInfo onMouseUp = typeof(ContactInfoControl).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);

                onMouseUp.Invoke(card, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 60, 60, 0) });
                Assert.Equal(1, clicks);
                onMouseUp.Invoke(card, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 60, 170, 0) });
                onMouseUp.Invoke(card, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, 60, 60, 0) });
                Assert.Equal(1, clicks);
            }
        }
        #endregion
    }
}
