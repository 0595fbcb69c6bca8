/*
 * Entry point: runs the game loop until exit, then disposes the game.
 */
using System;

namespace BrariTro
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            using (BrariTroGame game = new BrariTroGame())
                game.Run();
        }
    }
}
