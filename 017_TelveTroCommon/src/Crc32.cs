/*
 * Computes the reflected CRC-32 of a stream's remaining bytes, reading them in 1024-byte blocks
 * until Read returns zero. The constructor fills a 256-entry table, one entry per byte value,
 * which GetCrc32 uses to fold in one byte per step.
 */
using System;
using System.IO;

namespace TelveTro.Common;

public class Crc32 {
    [CLSCompliant(false)]
public uint GetCrc32(Stream stream) {
        var crc = uint.MaxValue;
        var buffer = new byte[BUFFER_SIZE];
        var length = stream.Read(buffer, 0, BUFFER_SIZE);
        while (length > 0) {
            // Each byte is XORed with the register's low 8 bits to pick a table entry, and that
            // entry is XORed into the register shifted right by 8.
            for (var i = 0; i < length; i++) crc = (crc >> 8) ^ crc32Table[buffer[i] ^ (int)(crc & 0x000000FF)];

            length = stream.Read(buffer, 0, BUFFER_SIZE);
        }

        // For an empty stream the loop never runs, so this returns ~uint.MaxValue, which is 0.
        return ~crc;
    }

    private readonly uint[] crc32Table;
    private const int BUFFER_SIZE = 1024;

    public Crc32() {
        // ReSharper disable once CommentTypo
        /* This is the official polynomial used by
           PKZip, WinZip and Ethernet (reflected form). */
        const uint ulPolynomial = 0xEDB88320;

        // Create the lookup table...
        crc32Table = new uint[256];
        for (uint i = 0; i < 256; i++) {
            var dwCrc = i;
            for (var j = 8; j > 0; j--) {
                if ((dwCrc & 1) == 1)
                    dwCrc = (dwCrc >> 1) ^ ulPolynomial;
                else
                    dwCrc >>= 1;
            }

            crc32Table[i] = dwCrc;
        }
    }
}
