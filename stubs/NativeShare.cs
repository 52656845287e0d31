// Stand-in for the NativeShare plug-in: prints what would be shared instead of opening the
// system's share sheet.
using System;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject)
    {
        Console.WriteLine("share: " + subject + " | " + body + " | " + filePath + " | " + url);
    }
}
