/*
 * Downloads an SRT subtitle file, turns it into a list of timed text blocks, and hands them out by
 * playback time. Load runs a three-state line scanner that expects an index line, then a time
 * range, then text. GetForTime consumes the list from the front, so queries must come in
 * non-decreasing time order: a block dropped for an earlier time is gone for good.
 */
using SolreLor;
using System;
using System.Collections.Generic;
using System.Text;

namespace ReadBook
{
    public class SRTParser
    {
        enum eReadState
        {
            Index,
            Time,
            Text
        }
        List<SubtitleBlock> _subtitles;

        /// <summary>
        /// complete receives a parser on success, or null when the download fails. The bytes are
        /// decoded as UTF-8 with a leading byte order mark removed. An empty file still yields a
        /// parser, whose GetForTime returns null.
        /// </summary>
        public static void Init(string url, Action<SRTParser> complete)
        {
            DownLoaderTools.Create<FileDownLoader>().DownLoad(url, (remoteUrl, data) =>
            {
                var parser = new SRTParser();
                parser._subtitles = Load(Encoding.UTF8.GetString(data).TrimStart('\uFEFF'));

                complete?.Invoke(parser);
            }, null, (remoteUrl) =>
            {
                complete?.Invoke(null);
            });
        }

        public static List<SubtitleBlock> Load(string text)
        {

            if (string.IsNullOrEmpty(text))
            {
                LogUtils.LogError("Subtitle file is null");
                // Returns null rather than an empty list for empty input; GetForTime treats both
                // as having no subtitles.
                return null;
            }


            var lines = text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            var state = eReadState.Index;
            var blocks = new List<SubtitleBlock>();
            var currentIndex = 0;
            var currentFrom = 0d;
            var currentTo = 0d;
            var currentText = string.Empty;

            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i];

                switch (state)
                {
                    case eReadState.Index:
                        int index;
                        // Lines that are not integers are skipped while looking for the next block
                        // number, which also skips blank separator lines.
                        if (!int.TryParse(line, out index))
                            continue;
                        currentIndex = index;
                        state = eReadState.Time;
                        continue;
                    case eReadState.Time:
                        // SRT puts a comma before the milliseconds, which is replaced with a dot
                        // for TimeSpan.TryParse; 00:01:02,500 --> 00:01:04,000 gives From 62.5 and
                        // To 64 seconds.
                        line = line.Replace(',', '.');
                        var times = line.Split(new string[] { "-->" }, StringSplitOptions.RemoveEmptyEntries);
                        TimeSpan from, to;
                        // A malformed time line is skipped, and the next line is tried as the time
                        // line again.
                        if (times.Length != 2
                            || !TimeSpan.TryParse(times[0], out from)
                            || !TimeSpan.TryParse(times[1], out to))
                            continue;
                        currentFrom = from.TotalSeconds;
                        currentTo = to.TotalSeconds;
                        state = eReadState.Text;
                        continue;
                    case eReadState.Text:
                        break;
                    default:
                        continue;
                }

                // at this point, this line is obviously Text
                if (currentText != string.Empty)
                    currentText += "\r\n";
                // Multi-line text is joined with \r\n. The closing blank line is appended too, so
                // "Hello" followed by a blank line is stored as "Hello\r\n".
                currentText += line;

                // A blank line or the end of input closes the block, so a file without a trailing
                // blank line still keeps its last block.
                if (string.IsNullOrEmpty(line) || i == lines.Length - 1)
                {
                    blocks.Add(new SubtitleBlock(currentIndex, currentFrom, currentTo, currentText));
                    currentText = string.Empty;
                    state = eReadState.Index;
                }
            }
            return blocks;
        }

        public SubtitleBlock GetForTime(float time)
        {

            if (_subtitles != null && _subtitles.Count > 0)
            {
                // Blocks whose To is at or before time are removed permanently. With blocks at 1-3
                // s and 5-7 s, a query at time 4 drops the first block and returns Blank, since 5
                // > 4.
                var result = _subtitles[0];
                while (time >= result.To)
                {
                    _subtitles.RemoveAt(0);
                    if (_subtitles.Count == 0)
                    {
                        // null means every block has ended; this differs from Blank, which marks a
                        // gap before the next block.
                        return null;
                    }
                    result = _subtitles[0];
                }

                if (result.From > time)
                {
                    return SubtitleBlock.Blank;
                }

                return result;
            }
            return null;
        }
    }

    public class SubtitleBlock
    {

        private static SubtitleBlock _blank;
        /// <summary>
        /// Shared empty block returned for gaps. It is created lazily once and then reused, so
        /// callers can compare it by reference.
        /// </summary>
        public static SubtitleBlock Blank { get => _blank ?? (_blank = new SubtitleBlock(0, 0, 0, string.Empty)); }
        public int Index { get; private set; }
        public double Length { get; private set; }
        public double From { get; private set; }
        public double To { get; private set; }
        public string Text { get; private set; }

        public SubtitleBlock(int index, double from, double to, string text)
        {
            Index = index;
            From = from;
            To = to;
            // Length is derived once, at construction, as to minus from.
            Length = to - from;
            Text = text;
        }
    }
}
