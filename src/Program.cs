/*
 * Round-trips a time-charge binary through XML: it reads the binary into a package, exports it to
 * an XML folder, imports that folder back and writes a rebuilt binary. It then compares the
 * original and rebuilt bytes and prints the item counts.
 */
using System;
using System.IO;
using BinXmlConverter.Classes;

internal class Program
{
    private static void Main(string[] args)
    {
        string @base = @"C:\GDMO\BDMO\DProject_vs2022\Tool\BinXmlConverter2\bin\Debug\net8.0-windows";
        var package = TimeChargePackage.ReadFromBinary(Path.Combine(@base, "DATA", "TimeCharge.bin"));
        TimeChargePackage.ExportToXml(Path.Combine(@base, "XML", "TimeCharge"), package);
        // Imports from the folder just exported, so the rebuilt binary holds only what survived
        // XML.
        var imported = TimeChargePackage.ImportFromXml(Path.Combine(@base, "XML", "TimeCharge"));
        string rebuilt = Path.Combine(@base, "BIN", "TimeCharge.bin");
        TimeChargePackage.WriteToBinary(rebuilt, imported);
        byte[] a = File.ReadAllBytes(Path.Combine(@base, "DATA", "TimeCharge.bin"));
        byte[] b = File.ReadAllBytes(rebuilt);
        Console.WriteLine($"Counts={package.ChargeItems.Length},{package.BitCodes.Length},{package.CashCodes.Length}");
        Console.WriteLine($"Roundtrip=len:{a.Length}/{b.Length},firstDiff:{FirstDifference(a, b)}");
    }

    /// <summary>
    /// Returns -1 for identical arrays, otherwise the first mismatching index. If one array is a
    /// prefix of the other, it returns the shorter length, e.g. {1,2} vs {1,2,3} gives 2.
    /// </summary>
    internal static int FirstDifference(byte[] a, byte[] b)
    {
        int min = Math.Min(a.Length, b.Length);
        for (int i = 0; i < min; i++)
        {
            if (a[i] != b[i])
            {
                return i;
            }
        }
        return a.Length == b.Length ? -1 : min;
    }
}
