/*
 * Keeps a texture with a list of frame rectangles and durations, plus named tags that each cover
 * an inclusive range of frame indexes. It animates by stepping the current frame index as game
 * time passes. Frames and tags come from AddFrame and AddFrameTag, or from an Aseprite JSON file
 * through LoadFromJson. With a tag selected, Update loops within that tag's range; with none, it
 * loops over all frames. Draw shows the current frame's rectangle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VelviVio.Graphics
{
    internal class Frame
    {
        public Rectangle Bounds { get; set; }
        public int Duration { get; set; }

        public Frame(Rectangle bounds, int duration)
        {
            Bounds = bounds;
            Duration = duration;
        }
    }

    internal class FrameTag
    {
        public string Name { get; set; }
        public int Begin { get; set; }
        public int End { get; set; }

        public FrameTag(string name, int begin, int end)
        {
            Name = name;
            Begin = begin;
            End = end;
        }
    }

    internal class SpriteSheet
    {
        public Texture2D Texture { get; }
        public IReadOnlyList<Frame> Frames => frames;
        public IReadOnlyList<FrameTag> FrameTags => frameTags;

        public Frame CurrentFrame
        {
            get
            {
                // Null while no frames have been added; otherwise the index starts at 0.
                if (frames.Count == 0)
                    return null;
                else
                    return frames[currentFrame];
            }
        }

        public FrameTag CurrentFrameTag
        {
            get
            {
                // currentFrameTag is one-based so that 0 can mean no tag; tag i of the list is
                // stored as i + 1.
                if (currentFrameTag == 0)
                    return null;
                else
                    return frameTags[currentFrameTag - 1];
            }
        }

        public int CurrentFrameIndex
        {
            get { return currentFrame; }
            set { SelectFrame(value); }
        }

        public bool IsPlaying { get; set; }

        private List<Frame> frames;
        private List<FrameTag> frameTags;
        private int currentFrame;
        private int currentFrameTag;
        /// <summary>
        /// Seconds gathered toward the current frame's duration; after each step the remainder
        /// carries over.
        /// </summary>
        private double elapsedTime;

        public SpriteSheet(Texture2D texture)
        {
            Texture = texture;

            frames = new List<Frame>();
            frameTags = new List<FrameTag>();

            IsPlaying = true;
        }

        public SpriteSheet(Texture2D texture, string file) : this(texture)
        {
            LoadFromJson(file);
        }

        /// <summary>
        /// Reads an Aseprite sprite-sheet JSON file: its frames, as an array or as an object keyed
        /// by frame name, and the frame tags in meta.frameTags, if any, in file order.
        /// </summary>
        public void LoadFromJson(string file)
        {
            // The JsonDocument is disposed once the frames and tags have been copied out as plain
            // values.
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement root = document.RootElement;
                JsonElement framesElement = root.GetProperty("frames");
                // An array is read in order; an object keyed by frame name is read through its
                // property values in file order.
                IEnumerable<JsonElement> frameElements = framesElement.ValueKind == JsonValueKind.Array
                    ? framesElement.EnumerateArray()
                    : framesElement.EnumerateObject().Select(property => property.Value);

                foreach (JsonElement frame in frameElements)
                {
                    JsonElement bounds = frame.GetProperty("frame");
                    AddFrame(new Frame(new Rectangle(bounds.GetProperty("x").GetInt32(), bounds.GetProperty("y").GetInt32(),
                        bounds.GetProperty("w").GetInt32(), bounds.GetProperty("h").GetInt32()), frame.GetProperty("duration").GetInt32()));
                }

                if (root.TryGetProperty("meta", out JsonElement meta) && meta.TryGetProperty("frameTags", out JsonElement frameTags))
                {
                    foreach (JsonElement frameTag in frameTags.EnumerateArray())
                        AddFrameTag(new FrameTag(frameTag.GetProperty("name").GetString(), frameTag.GetProperty("from").GetInt32(), frameTag.GetProperty("to").GetInt32()));
                }
            }
        }

        public void AddFrame(Frame frame)
        {
            frames.Add(frame);
        }

        public void AddFrameTag(FrameTag frameTag)
        {
            // Tags with a negative start are dropped.
            if (frameTag.Begin >= 0)
                frameTags.Add(frameTag);
        }

        public void SelectFrame(int index)
        {
            // Out-of-range indexes are ignored and leave the current frame unchanged.
            if (index >= 0 && index < frames.Count)
                currentFrame = index;
        }

        public void SelectFrame(Frame frame)
        {
            for (int i = 0; i < frames.Count; i++)
            {
                // Compares by reference; a frame that is not in the list leaves the selection
                // unchanged.
                if (frames[i] == frame)
                {
                    currentFrame = i;
                    break;
                }
            }
        }

        public void SelectFrameTag(string name)
        {
            // Selecting the tag that is already current does nothing, so calling this every update
            // does not restart the animation. A new tag jumps to its first frame, and an unknown
            // name changes nothing.
            if (CurrentFrameTag != null && CurrentFrameTag.Name == name)
                return;

            for (int i = 0; i < frameTags.Count; i++)
            {
                if (frameTags[i].Name == name)
                {
                    currentFrameTag = i + 1;
                    currentFrame = CurrentFrameTag.Begin;
                    break;
                }
            }
        }

        public void SelectFrameTag(FrameTag frameTag)
        {
            if (CurrentFrameTag != null && CurrentFrameTag == frameTag)
                return;

            for (int i = 0; i < frameTags.Count; i++)
            {
                if (frameTags[i] == frameTag)
                {
                    currentFrameTag = i + 1;
                    currentFrame = CurrentFrameTag.Begin;
                    break;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            if (CurrentFrame != null)
                spriteBatch.Draw(Texture, position, CurrentFrame.Bounds, Color.White);
        }

        public void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime.TotalSeconds;

            // Durations are in milliseconds: a 100 ms frame advances once 0.1 s has built up,
            // about six updates at 60 per second. At most one frame advances per call, and the
            // leftover time is kept.
            if (CurrentFrame != null && elapsedTime >= CurrentFrame.Duration / 1000.0)
            {
                elapsedTime -= CurrentFrame.Duration / 1000.0;

                if (CurrentFrameTag != null)
                {
                    currentFrame++;

                    // A tag from 2 to 4 plays 2, 3, 4, 2 and so on; passing the last frame of the
                    // list also wraps to the tag's start.
                    if (currentFrame >= frames.Count || currentFrame > CurrentFrameTag.End)
                        currentFrame = CurrentFrameTag.Begin;
                }
                else
                {
                    currentFrame++;

                    if (currentFrame >= frames.Count)
                        currentFrame = 0;
                }
            }
        }
    }
}
