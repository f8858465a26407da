// The host's part of Unity: loads the scene, runs the frames and hands on the player's input, one command a line:
// tap | escape | click NAME | wait SECONDS. After each, one line shows the open panels, the labels and the ball.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene scene = new Scene();
        Engine.Load();
        Engine.Frame();
        Console.WriteLine(scene.Status());

        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string argument = words.Length > 1 ? words[1] : "";
            if (words[0] == "tap")
                Input.tap = true;
            else if (words[0] == "escape")
                Input.key = KeyCode.Escape;
            else if (words[0] == "click" && !scene.Click(argument))
                Console.WriteLine("no active button or object " + argument);
            else if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                for (int i = 1; i < Math.Round(seconds / Time.deltaTime); i++) Engine.Frame();
            else if (words[0] != "click")
            {
                Console.WriteLine("commands: tap | escape | click NAME | wait SECONDS");
                continue;
            }
            Engine.Frame();
            Console.WriteLine(scene.Status());
        }
    }
}
