using System;

namespace GameCreator
{
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Disposing the game frees graphics resources once Run returns after Exit.
            using (var game = new Game1())
                game.Run();
        }
    }
}
