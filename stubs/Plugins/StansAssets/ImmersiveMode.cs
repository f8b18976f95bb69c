// Stand-in for the Android ImmersiveMode plug-in: full-screen (immersive) mode for the activity; logged only.
using System;

public static class ImmersiveMode
{
    public static void AddCurrentActivity()
    {
        Console.WriteLine("[ImmersiveMode] AddCurrentActivity()");
    }
}
