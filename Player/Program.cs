// The start: does Unity's part and no more. It creates the launcher's GameObject, as the "main"
// scene would, and runs the stand-in's player loop, which reads screen and touch commands on stdin.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        if (Array.IndexOf(args, "--fast") >= 0)
        {
            PlayerLoop.FastClock = true;
        }
        GameObject launcher = new GameObject("ClientApp");
        launcher.AddComponent<VeltaTia.Launcher>();
        PlayerLoop.Run(() => Commands.PollStdin(Console.Out));
        return 0;
    }
}
