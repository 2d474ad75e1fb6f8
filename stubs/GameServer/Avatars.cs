// Stand-in for the game's servers: the players' avatar pictures (user/avatar?userId=..., a small PNG coloured from the
// account) and the "Owner" user variable sent with a SmartFox login.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace GameServer;

public partial class Account
{
    public bool Owner;
}

public partial class Server
{
    [Setup]
    private void AddAvatarRoutes()
    {
        Route(Api.Main, "user/avatar", r =>
            Accounts.FirstOrDefault(a => a.UserId == r.Query.GetValueOrDefault("userId")) is Account a ? Png(a.UserId, 2, 2) : null);
        foreach (string zone in Settings.Zones)
        {
            OnZoneLogin(zone, (s, data) => s.Variables.PutBool("Owner", s.Account.Owner));
        }
    }

    // A width x height RGB PNG whose pixels take their colours from the MD5 of the key (a user id, an event id).
    private static byte[] Png(string key, int width, int height)
    {
        byte[] colours = MD5.HashData(Encoding.UTF8.GetBytes(key));
        MemoryStream pixels = new();
        using (ZLibStream zlib = new(pixels, CompressionLevel.Optimal, true))
        {
            for (int y = 0; y < height; y++)
            {
                zlib.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    zlib.Write(colours, (y * width + x) * 3 % (colours.Length - 2), 3);
                }
            }
        }
        byte[] header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;
        header[9] = 2;
        MemoryStream png = new();
        png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
        PngChunk(png, "IHDR", header);
        PngChunk(png, "IDAT", pixels.ToArray());
        PngChunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static void PngChunk(Stream png, string type, byte[] data)
    {
        byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        uint crc = 0xFFFFFFFF;
        foreach (byte b in body)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
        }
        byte[] number = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
        png.Write(number);
        png.Write(body);
        BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
        png.Write(number);
    }
}
