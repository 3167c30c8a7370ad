// Stand-in for the LCPrinter plug-in (not the plug-in): instead of sending the picture to a printer,
// PrintTexture saves it as a PNG file in a "printed" folder under Application.persistentDataPath and logs where.
using System;
using System.IO;
using UnityEngine;

namespace LCPrinter
{
    public class Print
    {
        public static void PrintTexture(byte[] texture2DBytes, int numCopies, string printerName)
        {
            string folder = Path.Combine(Application.persistentDataPath, "printed");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "print-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".png");
            File.WriteAllBytes(file, texture2DBytes);
            Debug.Log("LCPrinter: " + numCopies + " copy(ies) for printer '" + printerName + "' saved as " + file);
        }
    }
}
