// The start: builds the scene, points RESTAccess at the service given (default http://127.0.0.1:5080/Rio4WCF),
// runs the first frames, then reads one user action a line from standard input (see Player).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/Rio4WCF", Environment.CurrentDirectory);
        Engine.RunUntilIdle();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string answer = Player.Do(line);
            if (answer.Length > 0) Console.WriteLine(answer.TrimEnd('\n'));
        }
    }
}
