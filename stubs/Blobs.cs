// Part of the stand-ins for the face SDK and SLARToolKit: the blob search that both detectors use.
using System;
using System.Collections.Generic;

namespace Stubs
{
    internal static class Blobs
    {
        private static readonly int[] dx = { 0, 0, -1, 1 };
        private static readonly int[] dy = { -1, 1, 0, 0 };

        /// <summary>Groups the pixels for which inside(index) holds into 4-connected blobs of pixel indices.</summary>
        internal static List<int[]> Find(int width, int height, Func<int, bool> inside)
        {
            var blobs = new List<int[]>();
            var seen = new bool[width * height];
            var queue = new int[width * height];
            for (int start = 0; start < seen.Length; start++)
            {
                if (seen[start] || !inside(start))
                    continue;
                int head = 0, tail = 0;
                queue[tail++] = start;
                seen[start] = true;
                while (head < tail)
                {
                    int p = queue[head++], x = p % width, y = p / width;
                    for (int k = 0; k < 4; k++)
                    {
                        int nx = x + dx[k], ny = y + dy[k], n = ny * width + nx;
                        if (nx < 0 || ny < 0 || nx >= width || ny >= height || seen[n] || !inside(n))
                            continue;
                        seen[n] = true;
                        queue[tail++] = n;
                    }
                }
                var blob = new int[tail];
                Array.Copy(queue, blob, tail);
                blobs.Add(blob);
            }
            return blobs;
        }
    }
}
