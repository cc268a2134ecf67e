using System;

/// <summary>
/// Starts the game and plays it from commands typed one a line; end of input quits.
/// </summary>
public static class Program
{
    const string Usage = "commands: press X Y | drag X Y | release | wait SECONDS | key T|Space | "
        + "click restart|video|force|offline|collect|adtest | pause | resume | quit";

    public static void Main()
    {
        Console.WriteLine(Usage);
        Scene scene = Scene.Build();
        Console.WriteLine(scene.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!scene.Do(line)) return;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is System.Collections.Generic.KeyNotFoundException)
            {
                Console.WriteLine(Usage);
            }
            Console.WriteLine(scene.Show());
        }
        scene.Do("quit");
    }
}
