// Starts the app as the Unity player would: builds the main scene, then runs frames and reads the
// typed input (one command a line, see the README) from standard input until "quit" or its end.
using System;
using UnityPlayer;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scene.Build();
        Console.Write(Player.ScreenText());
        Player.Run(Console.In, Console.Out);
    }
}
