using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;

namespace QuameLor.Core.Generators
{

    /// <summary>
    /// Contains methods used to generate and record randomized visual tests.
    /// </summary>
    public partial class VisualTest
    {


        /// <summary>
        /// Generates a visual test instruction designed to display a specified
        /// number of randomized text blocks at random, non-overlapping
        /// locations on the test page, and writes them into a new test file.
        /// </summary>
        /// <param name="count"></param>
        public static void Generate(int count)
        {
            var lines = new StringBuilder();
            var r = new Random();

            uint appearanceMode = 0;
            int quantifier;

            //Random date formats.
            string[] dateFormats = new string[] { "MM-dd-yyyy", "yyyy-MM-dd", "MMMM dd, yyyy", "MMM dd, yy", "M/d/yyyy" };

            List<Rectangle>locationList = new List<Rectangle>();
            var reserved = new Rectangle(250, 385, 125, 24);
            // Rejected candidates are simply redrawn, so the loop keeps going until count
            // rectangles have been placed.
            while (locationList.Count < count)
            {
                var collision = false;
                // With x at most 536, the bound 637 - x is at least 101, so the width range is
                // never empty. For example, x = 500 gives a width of 30 to 136.
                var x = r.Next(537);
                // With y at least 31, the height call below always has an upper bound above 30.
                var y = r.Next(31, 692);
                var width = Math.Min(r.Next(30, 637 - x), 300);
                var height = Math.Min(r.Next(30, y), 300);

                //Keep clear of the reserved area of the page.
                if ((x >= reserved.X + reserved.Width) || ((x + width) <= reserved.X))
                {
                    if ((y + height <= reserved.Y - reserved.Height) || ((y - height) >= reserved.Y))
                    {
                        // The shift is applied before the collision test and to the stored value,
                        // so every stored Y is negative. For example, y = 400 becomes -392.
                        y -= 792;
                        foreach (Rectangle rect in locationList)
                        {
                            if ((x >= rect.X + rect.Width) || ((x + width) <= rect.X))
                                continue;
                            // Each rectangle is treated as extending downward from Y by its
                            // height.
                            if ((y <= rect.Y - rect.Height) || ((y - height) >= rect.Y))
                                continue;
                            //If we get here, both ranges are overlapped, and we have a collision.
                            collision = true;
                            break;
                        }
                        if (!collision)
                            locationList.Add(new Rectangle(x, y, width, height));
                    }
                }
            }
            var textBlock = new StringBuilder();
            for (var calls = 0; calls < count; calls++)
            {
                var validWord = true;

                //APPEARANCE MODES
                appearanceMode = 0x0C000002;
                // About 80% of blocks get the low mode bit set and a rotation prefix.
                if (r.Next(100) < 80)
                {
                    appearanceMode |= 0x00000001;

                    // The quantifier is always below 100, so exactly one of the two prefixes is
                    // appended.
                    quantifier = r.Next(100);
                    if (quantifier < 50)
                        lines.Append("BT 0 1 -1 0 ");
                    else if (quantifier < 100)
                        lines.Append("BT 0 -1 1 0 ");
                }
                //Set the 'origin' coordinates to the anchor block for this round.
                lines.Append("BT " + locationList[calls].X + " " + locationList[calls].Y + " Td\n");

                lines.Append("14 0 0 14 "  + locationList[calls].Width + " " + locationList[calls].Height + " re W n\n"); 

                //Block/Line constructor
                var numLines = r.Next(2, 3);
                // The upper bound of Next is exclusive, so numLines is always 2.
                for (var i = 0; i < numLines; i++)
                {
                    // A marker can only precede a word that starts a line; a word that follows a
                    // space gets none.
                    if (validWord)
                    {
                        var tmp = r.Next(100);
                        if (tmp <= 45)
                        {
                            if (tmp < 25)
                                textBlock.Append("/BModeId0\n");
                            else if (tmp <= 35)
                                textBlock.Append("/GATId0\n");
                            else if (tmp <= 45)
                                textBlock.Append("/BlankId0\n");
                            appearanceMode |= 0x04000000;
                        }
                    }
                    var lipsum = LoremIpsum.Generate(1); //max of 1 word per line.
                    textBlock.Append(lipsum);
                    // A separator is added only between words, never after the last one.
                    if (i < numLines - 1)
                    {
                        if ((r.Next(100) % 2) == 0)
                        {
                            textBlock.Append("\n");
                            validWord = true;
                        }
                        else
                        {
                            textBlock.Append(" ");
                            validWord = false; //next word in line.  Ignore it!
                        }
                    }
                }
                /*...and add a date below if possible?*/
                if (r.Next(100) < 60)
                {
                    if (textBlock[textBlock.Length - 1] != '\n')
                        textBlock.Append(" ");
                    // Next() % Length picks an index from 0 to 4.
                    textBlock.Append(DateTime.Now.ToString(dateFormats[r.Next() % dateFormats.Length]));
                }
                /*BLOCK/LINE destructor.*/
                lines.Append("(" + textBlock.ToString() + ") Tj\n");
                lines.Append("(" + PersonName.Generate() + ") Tj\n");
                // The mode is written as uppercase hex, so 0x0C000003 becomes "C000003".
                lines.Append("[" + String.Format("<0041> 120 <{0:X}> ", appearanceMode)); /* <0041> = A */
                lines.AppendLine();
                // The buffer is cleared so the next block starts empty.
                textBlock.Clear();
            }

            var basepath = @"C:\source\brute-force-tester\test-case-generator";
            var filepath = @"\visual_tester";
            // Writing the BOM first replaces any earlier file. The append that follows adds UTF-8
            // text without a second BOM.
            File.WriteAllBytes(basepath + filepath + ".txt", new byte[] { 0xEF, 0xBB, 0xBF });

            File.AppendAllText(basepath + filepath + ".txt", lines.ToString());

            
        }
    }
}
