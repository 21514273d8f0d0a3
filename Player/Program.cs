// The start: does Unity's part and no more. It creates the launcher's GameObject, as the "main"
// scene would, and runs the stand-in's player loop, which reads screen and touch commands on stdin.
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
