/*
 * Holds the page, placement, position, size and margin of a visual element, read from the page,
 * geometry, margin and size attributes of an XML element. Defaults are page 1, bottom-right
 * placement, size 100 by 50 and margin 50 by 50. Each attribute that is missing, malformed or out
 * of range keeps its default, and most such cases are logged. Geometry either gives two
 * coordinates, which switch placement to Coords, or names a corner, and only in the corner case is
 * margin read. Numbers go through double.TryParse with the current culture.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using System;
using System.Xml;

using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualParams;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIVisualParams
    {
        public int Page = 1;
        public ePlacement Placement = ePlacement.BottomRight;
        public Vector2 Position = new Vector2();
        public SizeD Size = new SizeD(100, 50);
        public SizeD Margin = new SizeD(50, 50);

        public WebAPIVisualParams()
        {
        }

        public WebAPIVisualParams(XmlElement el)
        {
            char[] separator = { ';' };
            // A null element keeps every default.
            if (el == null) return;

            // GetAttribute returns an empty string for a missing attribute, so the emptiness
            // checks cover absence.
            string pageString = el.GetAttribute("page");
            // Any integer is accepted, including 0 or negatives; text that doesn't parse keeps
            // page 1.
            if (!string.IsNullOrWhiteSpace(pageString) && int.TryParse(pageString, out int page)) Page = page;

            var geometryString = el.GetAttribute("geometry");
            if (!string.IsNullOrEmpty(geometryString))
            {
                // The coordinate form is recognised by Constants.COMMA_SEPARATOR but split on ';';
                // a value without that constant goes to the corner names instead.
                if (geometryString.Contains(Constants.COMMA_SEPARATOR))
                {
                    var coords = geometryString.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    // Any count other than two non-empty fields is ignored without a log, and
                    // placement stays as it was.
                    if (coords.Length == 2)
                    {
                        bool success = true;
                        if (!double.TryParse(coords[0], out double x))
                        {
                            success = false;
                            Logger.Log($"Invalid x-coordinate in geometry parameter ({coords[0]}).", Logger.Verbosity.DEFAULT);
                        }

                        if (!double.TryParse(coords[1], out double y))
                        {
                            success = false;
                            Logger.Log($"Invalid y-coordinate in geometry parameter ({coords[1]}).", Logger.Verbosity.DEFAULT);
                        }

                        if (!success)
                        {
                            Logger.Log($"Using default placement: {Placement}.", Logger.Verbosity.DEFAULT);
                        }
                        else if (x >= 0 && y >= 0)
                        {
                            Position.X = x; Position.Y = y;
                            Placement = ePlacement.Coords;
                        }
                        else
                        {
                            // Placement stays at its default here; only the wording of the log
                            // differs.
                            Logger.Log($"Invalid geometry provided, using default margins: {Placement}.", Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                {
                    if (geometryString.EqualsIgnoreCase("topleft"))
                    {
                        Placement = ePlacement.TopLeft;
                    }
                    else if (geometryString.EqualsIgnoreCase("topright"))
                    {
                        Placement = ePlacement.TopRight;
                    }
                    else if (geometryString.EqualsIgnoreCase("bottomleft"))
                    {
                        Placement = ePlacement.BottomLeft;
                    }
                    else if (geometryString.EqualsIgnoreCase("bottomright"))
                    {
                        Placement = ePlacement.BottomRight;
                    }
                    else
                    {
                        // An unknown name still goes on to read the margin below.
                        Logger.Log($"Unknown geometry string ({geometryString}), using default placement: {Placement}.", Logger.Verbosity.DEFAULT);
                    }

                    var margin = el.GetAttribute("margin");
                    if (!string.IsNullOrEmpty(margin))
                    {
                        bool success = true;
                        // Margins use the same two-field form, split on ';', as the coordinates;
                        // any other field count is ignored silently.
                        if (margin.Contains(Constants.COMMA_SEPARATOR))
                        {
                            var fields = margin.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                            if (fields.Length == 2)
                            {
                                if (!double.TryParse(fields[0], out double x))
                                {
                                    success = false;
                                    Logger.Log($"Invalid x-coordinate in margin parameter ({fields[0]}).", Logger.Verbosity.DEFAULT);
                                }

                                if (!double.TryParse(fields[1], out double y))
                                {
                                    success = false;
                                    Logger.Log($"Invalid y-coordinate in margin parameter ({fields[1]}).", Logger.Verbosity.DEFAULT);
                                }

                                if (!success)
                                {
                                    Logger.Log("Using default margins.", Logger.Verbosity.DEFAULT);
                                }
                                else if (x >= 0 && y >= 0)
                                {
                                    // Zero margins are allowed, so fields "0" and "30" give a
                                    // margin of 0 by 30.
                                    Margin.Width = x; Margin.Height = y;
                                }
                                else
                                {
                                    Logger.Log($"Using default margins: {Margin}.", Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                        else
                        {
                            // A single number sets both margins, so "15" gives 15 by 15; a
                            // negative or unparsable value keeps the defaults.
                            if (!double.TryParse(margin, out double m))
                            {
                                success = false;
                                Logger.Log($"Invalid margin ({margin}), using default margins: {Margin}.", Logger.Verbosity.DEFAULT);
                            }
                            else if (m >= 0)
                            {
                                Margin.Width = Margin.Height = m;
                            }
                            else
                            {
                                Logger.Log($"Using default margins: {Margin}.", Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                }
            }

            // Size is read whatever geometry held, and is not gated by the separator constant.
            var sizeString = el.GetAttribute("size");
            if (!string.IsNullOrEmpty(sizeString))
            {
                var fields = sizeString.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                // Needs exactly two fields after splitting on ';', so "200;80" gives 200 by 80;
                // other counts are ignored without a log.
                if (fields.Length == 2)
                {
                    bool success = true;
                    if (!double.TryParse(fields[0], out double x))
                    {
                        success = false;
                        Logger.Log($"Invalid x-coordinate in size parameter ({fields[0]}).", Logger.Verbosity.DEFAULT);
                    }

                    if (!double.TryParse(fields[1], out double y))
                    {
                        success = false;
                        Logger.Log($"Invalid y-coordinate in size parameter ({fields[1]}).", Logger.Verbosity.DEFAULT);
                    }

                    if (!success)
                    {
                        Logger.Log($"Using default size: {Size}.", Logger.Verbosity.DEFAULT);
                    }
                    else if (x > 0 && y > 0)
                    {
                        Size.Width = x; Size.Height = y;
                    }
                    else
                    {
                        Logger.Log($"Using default size: {Size}.", Logger.Verbosity.DEFAULT);
                    }
                }
            }
        }

        /// <summary>
        /// Coords is chosen only when coordinates parse; the other members come from the corner
        /// names in geometry, with BottomRight as the default.
        /// </summary>
        public enum ePlacement
        {
            Coords = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 3,
            BottomRight = 4,
        }
    }
}
