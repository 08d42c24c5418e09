/*
 * Runs a tile level editor with a play-test mode. In edit mode the arrow or WASD keys pan the
 * camera over the 80 by 64 pixel view. The left mouse button drags entities or paints the chosen
 * tile, and the right button removes entities or clears tiles. The play button runs the level with
 * the camera following the player. Play stores the player's position and Pause puts it back, so
 * each test run starts where editing left off. While the bottom buttons are pressed they set a
 * shared isBlocked flag, so a click on them does not also edit the level underneath.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameCreator.World;
using GameCreator.World.Entities;
using GameCreator.UI;
using Microsoft.Xna.Framework.Audio;

namespace GameCreator
{
    /// <summary>
    /// A mutable position of the view's top-left corner in level pixels; drawing subtracts it from
    /// each world position.
    /// </summary>
    internal struct Camera
    {
        public float X { get; set; }
        public float Y { get; set; }

        public static readonly Camera Zero = new Camera() { X = 0f, Y = 0f };
    }

    internal class LevelEditorScene : Scene
    {
        public Level Level { get; set; }
        public PlayerEntity Player { get; set; }
        public bool IsPlaying { get; set; }
        public bool WasPressed { get; set; }
        /// <summary>
        /// This is a field rather than a property because Camera is a struct: Update and Draw
        /// change Camera.X and Camera.Y in place, which a property would not allow since its getter
        /// hands back a copy.
        /// </summary>
        public Camera Camera;

        /// <summary>
        /// Pixels moved per update while a pan key is held.
        /// </summary>
        public static readonly float CAMERA_SPEED = 2f;

        /// <summary>
        /// The tile that the left button paints; the tile selector button cycles it and Draw shows
        /// it as an icon beside that button.
        /// </summary>
        private TileType currentTile = TileType.Grass;
        private Texture2D tileset;
        private SoundEffect breakSound;
        private SoundEffect placeSound;
        private SoundEffect winSound;
        private Menu menu;
        /// <summary>
        /// Any button's OnPressing handler sets this during menuManager.Update, and it is cleared
        /// at the start of each Update, so a press on a button suppresses painting and selection
        /// for that update.
        /// </summary>
        private bool isBlocked;
        /// <summary>
        /// The entity being dragged, or null when nothing is being dragged.
        /// </summary>
        private Entity selected;
        /// <summary>
        /// The entity's position minus the cursor's at the moment the drag began, so the entity
        /// keeps its offset from the cursor while moving.
        /// </summary>
        private Vector2 selectedPoint;
        /// <summary>
        /// Player position saved by Play and restored by Pause.
        /// </summary>
        private Vector2 oldPlayerPosition;
        private MenuManager menuManager;
        private SymbolButton pauseButton;
        private SymbolButton menuButton;
        private SymbolButton toolBar;
        private SymbolButton tileSelector;
        private MenuText goalText;
        /// <summary>
        /// Updates left before the finished text starts sliding back up.
        /// </summary>
        private int goalCooldown;

        public LevelEditorScene(Level level)
        {
            Level = level;
            Camera = new Camera();
        }

        public override void Load(ContentManager content)
        {
            menuManager = new MenuManager();
            menu = new Menu(content);
            menuManager.OpenMenu(menu);
            tileset = content.Load<Texture2D>("Images/Tiles");
            breakSound = content.Load<SoundEffect>("Sounds/Break");
            placeSound = content.Load<SoundEffect>("Sounds/Place");
            winSound = content.Load<SoundEffect>("Sounds/Win");

            // Button positions are in view pixels of the 80 by 64 view, because the sprite batch
            // scales everything by 12.
            pauseButton = new SymbolButton(Symbol.Play, 72, 1)
            {
                OnPressing = x => isBlocked = true,
                OnClick = x =>
                {
                    if (IsPlaying)
                        Pause();
                    else
                        Play();
                }
            };
            menu.Add(pauseButton);

            menuButton = new SymbolButton(Symbol.Menu, -1, 54)
            {
                OnPressing = x => isBlocked = true,
                OnClick = x =>
                {
                    if (!IsPlaying)
                        menuManager.OpenMenu(new FileMenu(content, this, menuManager));
                }
            };
            menu.Add(menuButton);

            toolBar = new SymbolButton(Symbol.ToolBar, 15, 57)
            {
                OnPressing = x => isBlocked = true,
                OnClick = x =>
                {
                    if (!IsPlaying)
                        menuManager.OpenMenu(new EntityMenu(content, this, menuManager));
                }
            };
            menu.Add(toolBar);

            tileSelector = new SymbolButton(Symbol.TileSelector, 70, 54)
            {
                OnPressing = x => isBlocked = true,
                OnClick = x =>
                {
                    if (!IsPlaying)
                    {
                        // Cycles Grass, Bricks, Metal, Wood and back to Grass; None leads to Grass
                        // and this button never selects it again.
                        switch (currentTile)
                        {
                            case TileType.None:
                                currentTile = TileType.Grass;
                                break;
                            case TileType.Grass:
                                currentTile = TileType.Bricks;
                                break;
                            case TileType.Bricks:
                                currentTile = TileType.Metal;
                                break;
                            case TileType.Metal:
                                currentTile = TileType.Wood;
                                break;
                            case TileType.Wood:
                                currentTile = TileType.Grass;
                                break;
                        }
                    }
                }
            };
            menu.Add(tileSelector);

            // Starts at Y -9, above the top of the view, until a goal is reached.
            goalText = new MenuText(22, -9, "FINISHED!");
            menu.Add(goalText);

            // Replaces the level given to the constructor with a new 128 by 128 tile level and
            // places the player in it at (8, 8).
            Level = new Level(content, 128, 128);
            Player = new PlayerEntity(Level, 8, 8);
            Level.AddEntity(Player);
        }

        public override void Update(SceneManager sceneManager, GameTime gameTime)
        {
            // This must be cleared before menuManager.Update, because that is where the button
            // handlers may set it again for this update.
            isBlocked = false;

            menuManager.Update();

            if (IsPlaying)
            {
                Level.Update(gameTime);

                // Touching a goal plays the win sound, shows the finished text at Y 1 for 100
                // updates and returns to edit mode, which also puts the player back at its saved
                // position.
                if (Level.IsCollidingWithEntity(Player, typeof(GoalEntity), 0, 0))
                {
                    winSound.Play();
                    goalText.Y = 1;
                    goalCooldown = 100;
                    Pause();
                }

                // Falling below the bottom edge, which is at Level.Height * 8 pixels, ends the
                // test run the same way.
                if (Player.Y > Level.Height * 8)
                    Pause();

                // Slides the tile selector, tool bar and menu buttons down one pixel per update
                // until the selector reaches 64, just below the view; the selector goes from 54 to
                // 64 in ten updates and the tool bar from 57 to 67.
                if (tileSelector.Y < 64)
                {
                    tileSelector.Y++;
                    toolBar.Y++;
                    menuButton.Y++;
                }
            }
            else
            {
                // Editing, panning and the slide animations run only while menuManager.Count is
                // below 2.
                if (menuManager.Count < 2)
                {
                    // The finished text first waits out goalCooldown, then moves up one pixel per
                    // update until it is back at -9.
                    if (goalText.Y > -9)
                    {
                        if (goalCooldown <= 0)
                            goalText.Y--;
                        else
                            goalCooldown--;
                    }

                    // Reverses the play-mode slide: the tool bar returns from 67 to 57, and the
                    // other two buttons move back by the same ten pixels.
                    if (toolBar.Y > 57)
                    {
                        toolBar.Y--;
                        tileSelector.Y--;
                        menuButton.Y--;
                    }

                    if (Keyboard.GetState().IsKeyDown(Keys.W) || Keyboard.GetState().IsKeyDown(Keys.Up))
                    {
                        // The test allows one more step while Camera.Y is above -15, so the camera
                        // stops at -16: at -14 the test -15 > -16 passes and it moves to -16, and
                        // at -16 the test fails. The left edge works the same way.
                        if (Camera.Y - 1f > -16f)
                            Camera.Y -= CAMERA_SPEED;
                    }

                    if (Keyboard.GetState().IsKeyDown(Keys.S) || Keyboard.GetState().IsKeyDown(Keys.Down))
                    {
                        // Stops once the bottom of the 64 pixel high view reaches the level's
                        // bottom edge; for a 128 tile high level that is at Camera.Y = 128 * 8 -
                        // 64 = 960.
                        if (Camera.Y < Level.Height * 8 - 64)
                            Camera.Y += CAMERA_SPEED;
                    }

                    if (Keyboard.GetState().IsKeyDown(Keys.A) || Keyboard.GetState().IsKeyDown(Keys.Left))
                    {
                        if (Camera.X - 1f > -16f)
                            Camera.X -= CAMERA_SPEED;
                    }

                    if (Keyboard.GetState().IsKeyDown(Keys.D) || Keyboard.GetState().IsKeyDown(Keys.Right))
                    {
                        // Same rule for the right edge, using the 80 pixel wide view.
                        if (Camera.X < Level.Width * 8 - 80)
                            Camera.X += CAMERA_SPEED;
                    }

                    // No edits happen while a button is pressed in this update or while WasPressed
                    // is set; the else branch clears WasPressed once the left button is up.
                    if (!isBlocked && !WasPressed)
                    {
                        // Converts the cursor to level pixels: integer division by 12 undoes the
                        // draw scaling, then the camera offset is added, so a mouse X of 500 with
                        // Camera.X of 10 gives 41 + 10 = 51.
                        float x = Mouse.GetState().X / 12 + Camera.X;
                        float y = Mouse.GetState().Y / 12 + Camera.Y;

                        if (selected != null)
                        {
                            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
                            {
                                // Keeps the offset recorded when the drag began: an entity at (20,
                                // 30) grabbed at (22, 33) has offset (-2, -3), so moving the
                                // cursor to (40, 50) puts the entity at (38, 47).
                                selected.X = x + selectedPoint.X;
                                selected.Y = y + selectedPoint.Y;
                            }
                            else
                            {
                                // On release the entity is pushed back inside the level, whose
                                // size in pixels is its tile count times 8, and is then
                                // deselected.
                                if (selected.X < 0)
                                    selected.X = 0;
                                if (selected.X + selected.Width > Level.Width * 8)
                                    selected.X = Level.Width * 8 - selected.Width;
                                if (selected.Y < 0)
                                    selected.Y = 0;
                                if (selected.Y + selected.Height > Level.Height * 8)
                                    selected.Y = Level.Height * 8 - selected.Height;

                                selected = null;
                            }
                        }
                        else
                        {
                            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
                            {
                                // An entity under the cursor takes priority over painting; with no
                                // entity there, the current tile is painted when the cursor is
                                // inside the level.
                                Entity entity = Level.GetEntity(x, y);
                                if (entity != null)
                                {
                                    selected = entity;
                                    selectedPoint = new Vector2(entity.X - x, entity.Y - y);
                                }
                                else if (currentTile != TileType.None)
                                {
                                    if (x >= 0 && x < Level.Width * 8 && y >= 0 && y < Level.Height * 8)
                                    {
                                        // The cast applies to x before the division, so an x of
                                        // 41.5 gives tile column 41 / 8 = 5. The sound plays only
                                        // when the tile actually changes, so holding the button
                                        // over one cell plays it once.
                                        if (Level.GetTile((int)x / 8, (int)y / 8) != currentTile)
                                        {
                                            Level.SetTile(currentTile, (int)x / 8, (int)y / 8);
                                            placeSound.Play();
                                        }
                                    }
                                }
                            }
                            else if (Mouse.GetState().RightButton == ButtonState.Pressed)
                            {
                                Entity entity = Level.GetEntity(x, y);
                                // The player can never be removed here; any other entity under the
                                // cursor is removed, and with none the tile there is cleared
                                // instead.
                                if (entity != null && entity.GetType() != typeof(PlayerEntity))
                                    Level.RemoveEntity(entity);
                                else
                                {
                                    if (x >= 0 && x < Level.Width * 8 && y >= 0 && y < Level.Height * 8)
                                    {
                                        // The break sound plays only when the cell held a tile;
                                        // the SetTile call below leaves the cell as TileType.None
                                        // either way.
                                        if (Level.GetTile((int)x / 8, (int)y / 8) != TileType.None)
                                        {
                                            Level.SetTile(currentTile, (int)x / 8, (int)y / 8);
                                            breakSound.Play();
                                        }
                                    }
                                    Level.SetTile(TileType.None, (int)x / 8, (int)y / 8);
                                }
                            }
                        }
                    }
                    else
                    {
                        // This is the only place WasPressed is cleared, once the left button is
                        // released.
                        if (Mouse.GetState().LeftButton == ButtonState.Released)
                            WasPressed = false;
                    }
                }
            }
        }

        public override void Draw(SceneManager sceneManager, SpriteBatch spriteBatch)
        {
            Level.DrawBackground(spriteBatch, Camera);

            if (IsPlaying)
            {
                // In play mode the camera follows the player, with 80 / 2 and 64 / 2 as half the
                // view: a player at (8, 8) gives a camera at (-27, -19).
                Camera.X = Player.X - 80 / 2 + 5;
                Camera.Y = Player.Y - 64 / 2 + 5;
            }
            else
            {
                // In edit mode every cell of the level gets the tileset's top-left 8 by 8 tile as
                // a backdrop grid, drawn under the level itself.
                for (int px = 0; px < Level.Width; px++)
                    for (int py = 0; py < Level.Height; py++)
                        spriteBatch.Draw(tileset, new Vector2(px * 8 - Camera.X, py * 8 - Camera.Y), new Rectangle(0, 0, 8, 8), Color.White);
            }

            Level.Draw(spriteBatch, Camera);

            // The current tile's icon sits at the right edge, one pixel below the selector button
            // so that it moves with it; its source is column 368 of the tileset, row
            // (int)currentTile * 8.
            if (currentTile != TileType.None)
                spriteBatch.Draw(tileset, new Vector2(80 - 9, tileSelector.Y + 1), new Rectangle(368, (int)currentTile * 8, 8, 8), Color.White);

            menuManager.Draw(spriteBatch);
        }

        /// <summary>
        /// Calls Level.Clear, then adds a new player at (8, 8) and centers the camera on it the
        /// same way Draw does in play mode.
        /// </summary>
        public void Reset()
        {
            Level.Clear();

            Player = new PlayerEntity(Level, 8, 8);
            Level.AddEntity(Player);
            Camera.X = Player.X - 80 / 2 + 5;
            Camera.Y = Player.Y - 64 / 2 + 5;
            Player.Velocity = 0f;
        }

        /// <summary>
        /// Saves the player's position so that Pause can restore it.
        /// </summary>
        public void Play()
        {
            pauseButton.Symbol = Symbol.Pause;
            IsPlaying = true;
            oldPlayerPosition.X = Player.X;
            oldPlayerPosition.Y = Player.Y;
        }

        /// <summary>
        /// Restores the position saved by Play, zeroes the player's velocity and recenters the
        /// camera; Update also calls this to end a run at the goal or after a fall.
        /// </summary>
        public void Pause()
        {
            pauseButton.Symbol = Symbol.Play;
            IsPlaying = false;
            Player.X = oldPlayerPosition.X;
            Player.Y = oldPlayerPosition.Y;
            Player.Velocity = 0f;
            Camera.X = Player.X - 80 / 2 + 5;
            Camera.Y = Player.Y - 64 / 2 + 5;
        }
    }
}
