/*
 * Checks that SpriteSheet reads frames and tags from JSON, both as an array and as an object keyed
 * by frame name. It also checks frame timing. Elapsed time is spent frame by frame against each
 * frame's duration in milliseconds, and leftover time carries into the next Update. Playback loops
 * within the selected tag, or over all frames when no tag is selected.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;
using VelviVio.Graphics;

namespace GameCreator.Tests
{
    public class SpriteSheetTests
    {
        /// <summary>
        /// Builds a GameTime whose elapsed time is the given number of seconds, with total time
        /// zero.
        /// </summary>
        static GameTime After(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        const string ArrayFrames = @"[
            { ""filename"": ""flag 0"", ""frame"": { ""x"": 0, ""y"": 0, ""w"": 13, ""h"": 16 }, ""rotated"": false, ""duration"": 100 },
            { ""filename"": ""flag 1"", ""frame"": { ""x"": 13, ""y"": 0, ""w"": 13, ""h"": 16 }, ""rotated"": false, ""duration"": 200 },
            { ""filename"": ""flag 2"", ""frame"": { ""x"": 26, ""y"": 2, ""w"": 12, ""h"": 14 }, ""rotated"": false, ""duration"": 300 } ]";
        const string ObjectFrames = @"{
            ""flag 0"": { ""frame"": { ""x"": 0, ""y"": 0, ""w"": 13, ""h"": 16 }, ""trimmed"": false, ""duration"": 100 },
            ""flag 1"": { ""frame"": { ""x"": 13, ""y"": 0, ""w"": 13, ""h"": 16 }, ""trimmed"": false, ""duration"": 200 },
            ""flag 2"": { ""frame"": { ""x"": 26, ""y"": 2, ""w"": 12, ""h"": 14 }, ""trimmed"": false, ""duration"": 300 } }";

        [Theory]
        [InlineData(ArrayFrames)]
        [InlineData(ObjectFrames)]
        public void ASheetReadsItsFramesAndTagsFromJson(string frames)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, @"{ ""frames"": " + frames + @", ""meta"": { ""app"": ""x"", ""frameTags"": [
                { ""name"": ""still"", ""from"": 0, ""to"": 0, ""direction"": ""forward"" },
                { ""name"": ""wave"", ""from"": 1, ""to"": 2, ""direction"": ""forward"" } ] } }");

            var sheet = new SpriteSheet(null, file);
            File.Delete(file);

            Assert.Equal(3, sheet.Frames.Count);
            Assert.Equal(new Rectangle(26, 2, 12, 14), sheet.Frames[2].Bounds);
            Assert.Equal(new[] { 100, 200, 300 }, new[] { sheet.Frames[0].Duration, sheet.Frames[1].Duration, sheet.Frames[2].Duration });
            Assert.Equal(("still", "wave"), (sheet.FrameTags[0].Name, sheet.FrameTags[1].Name));

            // Selecting wave starts at frame 1. Then 0.2 s spends its 200 ms and moves to frame 2.
            // Next, 0.3 s spends frame 2's 300 ms and wraps back to frame 1, not on to frame 0.
            sheet.SelectFrameTag("wave");
            Assert.Equal(1, sheet.CurrentFrameIndex);
            sheet.Update(After(0.2));
            Assert.Equal(2, sheet.CurrentFrameIndex);
            sheet.Update(After(0.3));
            Assert.Equal(1, sheet.CurrentFrameIndex);
        }

        [Fact]
        public void FramesCarryLeftoverTimeAndTagsLoopWithinTheFrames()
        {
            var sheet = new SpriteSheet(null);
            for (int i = 0; i < 4; i++)
                sheet.AddFrame(new Frame(new Rectangle(i * 10, 0, 10, 10), 100));
            sheet.AddFrameTag(new FrameTag("dropped", -1, 2));
            sheet.AddFrameTag(new FrameTag("tail", 2, 9));

            // With four 100 ms frames and no tag, 0.13 s reaches frame 1 with 30 ms left over, and
            // 0.07 s tops that up to reach frame 2. Two more 0.1 s steps go to frame 3 and then
            // wrap to 0.
            sheet.Update(After(0.13));
            sheet.Update(After(0.07));
            Assert.Equal(2, sheet.CurrentFrameIndex);
            sheet.Update(After(0.1));
            sheet.Update(After(0.1));
            Assert.Equal(0, sheet.CurrentFrameIndex);

            // The tag starting at -1 was not kept. tail runs from 2 to 9, which reaches past the
            // last frame, index 3.
            Assert.Single(sheet.FrameTags);
            sheet.SelectFrameTag("tail");
            sheet.Update(After(0.1));
            // Selecting the playing tag again does not restart it, so the frame stays at 3. The
            // next step wraps to 2, the tag's start, because frame 3 is the last one.
            sheet.SelectFrameTag("tail");
            Assert.Equal(3, sheet.CurrentFrameIndex);
            sheet.Update(After(0.1));
            Assert.Equal(2, sheet.CurrentFrameIndex);
        }
    }
}
