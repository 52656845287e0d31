// The start: builds the scene, then reads one command a line from standard input until its end
// and prints the screen after each. The README lists the commands.
using System;

public static class Program
{
    public static void Main()
    {
        GameScene scene = new GameScene();
        Console.WriteLine(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                scene.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Console.WriteLine(scene.Screen());
        }
    }
}
