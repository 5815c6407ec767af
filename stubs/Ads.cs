// Stand-ins for the Vungle and PlayHaven ad SDKs. There is no ad network here: each writes what it was
// asked to the console, and Vungle has no advert unless a test's own call gives it one.
using System;

public static class Vungle
{
    public static bool advertAvailable;

    public static bool isAdvertAvailable()
    {
        return advertAvailable;
    }

    public static void displayAdvert(bool showCloseButton)
    {
        Console.WriteLine("Vungle: displayAdvert");
    }
}

public class PlayHavenPlugin
{
    public static readonly PlayHavenPlugin instance = new PlayHavenPlugin();

    public void Request(string placement)
    {
        Console.WriteLine("PlayHaven: Request " + placement);
    }
}
