using System;

/// <summary>
/// The player: builds the scene, starts it and reads commands until input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Player.Run(line);
        }
    }
}
