// Stand-in for the phone's share sheet (the NativeShare plug-in): prints what would be shared.
using System;

public class NativeShare
{
    public static readonly NativeShare Instance = new NativeShare();

    public void Share(string title, string text, string chooserTitle)
    {
        Console.WriteLine("share sheet \"{0}\": {1}: {2}", chooserTitle, title, text);
    }
}
