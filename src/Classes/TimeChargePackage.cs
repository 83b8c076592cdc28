/*
 * Converts a package of three tables between a binary file and XML. In the binary layout, each
 * struct table is a row count followed by the rows' raw bytes. The cash codes come last, as a
 * count and then each code's value followed by its own need table, and reading must follow the
 * same order. XML export and import both add ".xml" to the given path.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace BinXmlConverter.Classes;

public record struct ChargeItem(uint ItemCode, int BitCode, int CashCode);
public record struct BitCode(int Code, int KeepTime, int ChargeTime, uint KeepPrice);
public record struct NeedInfo(int TimeIndex, int NeedCount);
public record struct CashCode(int Code, NeedInfo[] Needs);

public record struct TimeChargePackage(ChargeItem[] ChargeItems, BitCode[] BitCodes, CashCode[] CashCodes)
{
    public static TimeChargePackage ReadFromBinary(string path)
    {
        using var reader = new BinaryReader(File.OpenRead(path));
        return new TimeChargePackage(ReadTable<ChargeItem>(reader), ReadTable<BitCode>(reader),
            new CashCode[reader.ReadInt32()].Select(_ => new CashCode(reader.ReadInt32(), ReadTable<NeedInfo>(reader))).ToArray());
    }

    public static void WriteToBinary(string path, TimeChargePackage package)
    {
        using var writer = new BinaryWriter(File.Create(path));
        WriteTable(writer, package.ChargeItems);
        WriteTable(writer, package.BitCodes);
        writer.Write(package.CashCodes.Length);
        foreach (var cashCode in package.CashCodes)
        {
            writer.Write(cashCode.Code);
            WriteTable(writer, cashCode.Needs);
        }
    }

    public static void ExportToXml(string path, TimeChargePackage package)
    {
        using var stream = File.Create(path + ".xml");
        new XmlSerializer(typeof(TimeChargePackage)).Serialize(stream, package);
    }

    public static TimeChargePackage ImportFromXml(string path)
    {
        return (TimeChargePackage)new XmlSerializer(typeof(TimeChargePackage)).Deserialize(new StringReader(File.ReadAllText(path + ".xml")));
    }

    private static T[] ReadTable<T>(BinaryReader reader) where T : struct
    {
        var rows = new T[reader.ReadInt32()];
        // Rows are filled straight from the file in their in-memory layout, so three NeedInfo rows
        // of two ints read 24 bytes; a short file throws.
        reader.BaseStream.ReadExactly(MemoryMarshal.AsBytes(rows.AsSpan()));
        return rows;
    }

    private static void WriteTable<T>(BinaryWriter writer, T[] rows) where T : struct
    {
        writer.Write(rows.Length);
        // Writes the same raw layout that ReadTable expects.
        writer.Write(MemoryMarshal.AsBytes<T>(rows));
    }
}
