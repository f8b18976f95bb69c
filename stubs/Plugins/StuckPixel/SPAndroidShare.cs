// Stand-in for StuckPixel's Android share plug-in (StuckPixel.SPAndroidShare): the share sheet is not shown; the file and texts are logged.
using System;

namespace StuckPixel
{
    public static class SPAndroidShare
    {
        public static void ShareFile(string filePath, string subject, string text)
        {
            Console.WriteLine("[SPAndroidShare] ShareFile(" + filePath + ", " + subject + ", " + text + ")");
        }
    }
}
