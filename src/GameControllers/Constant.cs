/*
 * Holds twenty fixed lines, each choosing one cell per column from a fifteen-cell grid laid out as
 * index = row*5 + column.
 */
namespace GameControllers
{
    public class Constant
    {
        /// <summary>
        /// Position k of every entry is k, k+5 or k+10, meaning column k in row 0, 1 or 2; for
        /// example {0, 6, 12, 8, 4} runs from the top row down to the bottom row and back up.
        /// </summary>
        public static readonly int[][] LineMaker =
        {
            new int[] { 5, 6, 7, 8, 9 },
            new int[] { 0, 1, 2, 3, 4 },
            new int[] { 10, 11, 12, 13, 14 },
            new int[] { 0, 6, 12, 8, 4 },
            new int[] { 10, 6, 2, 8, 14 },
            new int[] { 0, 1, 7, 3, 4 },
            new int[] { 10, 11, 7, 13, 14 },
            new int[] { 5, 11, 12, 13, 9 },
            new int[] { 5, 1, 2, 3, 9 },
            new int[] { 5, 1, 7, 3, 9 },
            new int[] { 5, 11, 7, 13, 9 },
            new int[] { 0, 6, 2, 8, 4 },
            new int[] { 10, 6, 12, 8, 14 },
            new int[] { 5, 6, 2, 8, 9 },
            new int[] { 5, 6, 12, 8, 9 },
            new int[] { 0, 6, 7, 8, 4 },
            new int[] { 10, 6, 7, 8, 14 },
            new int[] { 0, 11, 2, 13, 4 },
            new int[] { 10, 1, 12, 3, 14 },
            new int[] { 0, 11, 12, 13, 4 }
        };
    }
}
