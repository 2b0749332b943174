/*
 * Moves binary data between a MemoryStream and an AutoCAD ResultBuffer. The buffer starts with a
 * 1001 application-name value, followed by 1004 binary values of at most 127 bytes each. Reading
 * skips the first value and concatenates the remaining chunks in order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace DTM.Save
{
    public class ResultBufferConverter
    {
        /// <summary>
        /// Upper bound on the bytes placed in one 1004 value.
        /// </summary>
        const int kMaxChunkSize = 127;

        public static ResultBuffer StreamToResBuf(MemoryStream ms, string appName)
        {
            ResultBuffer resBuf;
            List<byte[]> chunks = new List<byte[]>();

            // Rewinds first so the whole stream is chunked, wherever the caller left its position.
            ms.Position = 0;
            // Break binaryData into kMaxChunkSize-byte chunks
            for (int i = 0; i < ms.Length; i += kMaxChunkSize)
            {
                // The last chunk takes the remainder. For example, 300 bytes split into 127, 127
                // and 46.
                int size = (int)Math.Min(ms.Length - i, kMaxChunkSize);
                byte[] chunk = new byte[size];
                ms.Read(chunk, 0, size);
                chunks.Add(chunk);
            }

            // Write each chunk to its own DXF_BINARYCHUNK TypedValue
            List<TypedValue> rr = new List<TypedValue>()
            {
                new TypedValue(1001, appName)
            };
            rr.AddRange(chunks.Select(x => new TypedValue(1004, x)));
            resBuf = new ResultBuffer(rr.ToArray());

            return resBuf;
        }

        public static MemoryStream ResBufToStream(ResultBuffer resBuf)
        {
            MemoryStream ms = new MemoryStream();
            TypedValue[] tva = resBuf.AsArray();

            // Start reading at 1, because 0 is DXF_REGAPP - application name
            for (int i = 1; i < tva.Length; i++)
            {
                byte[] chunk = (byte[])tva[i].Value;
                ms.Write(chunk, 0, chunk.Length);
            }
            // Rewound so the caller can read the rebuilt data from the start.
            ms.Position = 0;
            return ms;
        }
    }
}
