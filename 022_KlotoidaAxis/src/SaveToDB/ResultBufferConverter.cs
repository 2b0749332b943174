/*
 * Converts between a memory stream and an AutoCAD ResultBuffer of extended data: StreamToResBuf
 * writes the application name followed by binary chunks of at most 127 bytes, and ResBufToStream
 * joins the chunks after that first entry back into a stream rewound to the start.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace Klotoida.Axis.SaveToDB
{
    public class ResultBufferConverter
    {
        private const int kMaxChunkSize = 127;

        public static ResultBuffer StreamToResBuf(MemoryStream ms, String appName)
        {
            var resBuf = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName));
            // The loop counts from zero to Length but reads from the stream's current position, so
            // the caller must rewind the stream first.
            for (var s = 0; s < ms.Length; s += kMaxChunkSize)
            {
                // The last chunk takes the remainder, e.g. a 300-byte stream yields chunks of 127,
                // 127 and 46 bytes.
                int numBytes = (int)Math.Min(ms.Length - s, kMaxChunkSize);
                byte[] data = new byte[numBytes];
                ms.Read(data, 0, numBytes);
                resBuf.Add(new TypedValue((int)DxfCode.ExtendedDataBinaryChunk, data));
            }
            return resBuf;
        }

        public static MemoryStream ResBufToStream(ResultBuffer resBuf)
        {
            var res = new MemoryStream();
            var values = resBuf.AsArray();
            // Starting at 1 skips the application-name entry; every later entry is cast to byte[],
            // so a non-binary value throws.
            for (var i = 1; i < values.Length; i++)
            {
                byte[] data = (byte[])values[i].Value;
                res.Write(data, 0, data.Length);
            }
            res.Position = 0;
            return res;
        }
    }
}
