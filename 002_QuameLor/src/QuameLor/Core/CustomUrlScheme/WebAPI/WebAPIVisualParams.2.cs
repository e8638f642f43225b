/*
 * Turns the attributes of one XML element into signature placement settings: a page number, either
 * absolute coordinates or a named corner with a margin, and an image size. The parameterless
 * constructor sets the default size and margin, and the XML constructor chains to it, so a missing
 * or rejected pageArea, margin or size leaves its default in place. Each attribute is parsed on
 * its own, and bad values are logged and ignored rather than thrown. The margin is read only when
 * pageArea is non-empty and names a corner, not when coordinates are given.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.ClassExtensions;
using System.Xml;
using QuameLor.Core.SignAPI;
using System;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Stores data from the Web API call relevant to Placement, Size, Margin and paging of the signature visual within its document
    /// </summary>
    public partial class WebAPIVisualParams
    {
        /// <summary>
        /// Sets the defaults used whenever the XML omits or rejects a value: margin 50 by 50 and
        /// size 100 by 50. Page and Placement take theirs from field initializers.
        /// </summary>
        public WebAPIVisualParams()
        {
            Margin = new SizeD(50, 50);
            Size = new SizeD(100, 50);
        }

       /// <summary>
       /// Parses/Validates member params from the Web API call
       /// </summary>
        public WebAPIVisualParams(XmlElement el) : this()
        {
            // One ';' separator array serves pageArea, margin and size. RemoveEmptyEntries means
            // "10;;20" still splits into two parts.
            char[] separators = new char[] { ';' };

            if (el == null)
            {
                // A null element returns at once with Page 1, BottomRight, and the default size
                // and margin.
                return;
            }

            // pageNumber
            string page = el.GetAttribute(WebAPISignaturePDFJAR.PAGE);
            if (!String.IsNullOrWhiteSpace(page))
            {
                // TryParse writes straight into Page, so a non-numeric value leaves Page at 0
                // rather than the default 1. A number that parses, such as -3, is kept as given.
                Int32.TryParse(page, out Page);
            }

            // pageArea
            //look for absolute coords
            string pageArea = el.GetAttribute(WebAPISignaturePDFJAR.PAGE_AREA);
            if (!String.IsNullOrEmpty(pageArea))
            {
                // Text containing separatorToken is treated as coordinates, and anything else as a
                // corner name. When the split does not give exactly two parts, nothing changes and
                // nothing is logged.
                if (pageArea.Contains(separatorToken))
                {
                    string[] parts = pageArea.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        // Both halves are parsed even if the first fails, so each bad half gets
                        // its own log line before the fallback.
                        bool bGood = true;

                        // X
                        if (!double.TryParse(parts[0], out double f))
                        {
                            bGood = false;
                            Logger.Log("Could not parse coords X in [visualGUI pageArea] [" + parts[0] + "]" + ", will just use placement.", Logger.Verbosity.DEFAULT);
                        }

                        // Y
                        if (!double.TryParse(parts[1], out double f2))
                        {
                            bGood = false;
                            Logger.Log("Could not parse coords Y in [visualGUI pageArea] [" + parts[1] + "]" + ", will just use placement.", Logger.Verbosity.DEFAULT);
                        }

                        // If either half failed, neither coordinate is applied, even when the
                        // other half parsed.
                        if (!bGood)
                        {
                            Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_WillUsePlacement, Placement), Logger.Verbosity.DEFAULT);
                        }
                        else if (f >= 0 && f2 >= 0)
                        {
                            // Example: parts "100" and "250" set Position to (100, 250) and
                            // Placement to Coords. Zero is accepted, but a negative half keeps the
                            // earlier Placement and Position.
                            Position.X = f;
                            Position.Y = f2;
                            Placement = ePlacement.Coords;
                        }
                        else
                        {
                            Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_SetCoordsToOrigin, Placement), Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                {
                    // Corner names are matched case-insensitively against the tTOPLEFT-style
                    // constants. An unknown name is logged and Placement stays BottomRight.
                    if ((pageArea.EqualsIgnoreCase(tTOPLEFT)))
                    {
                        Placement  = ePlacement.TopLeft;
                    }
                    else if (pageArea.EqualsIgnoreCase(tTOPRIGHT))
                    {
                        Placement  = ePlacement.TopRight;
                    }
                    else if (pageArea.EqualsIgnoreCase(tBOTTOMLEFT))
                    {
                        Placement  = ePlacement.BottomLeft;
                    }
                    else if (pageArea.EqualsIgnoreCase(tBOTTOMRIGHT))
                    {
                        Placement  = ePlacement.BottomRight;
                    }
                    else
                    {
                        Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_BadPlacementUseDefault, pageArea, Placement), Logger.Verbosity.DEFAULT);
                    }
 
                   //margin
                    string margin = el.GetAttribute(WebAPISignaturePDFJAR.MARGIN);
                    // Margin is read only on this named-corner path, so the margin attribute has
                    // no effect when coordinates are given.
                    if (!String.IsNullOrEmpty(margin))
                    {
                        bool bGood = true;
                        // Two parts set width and height separately, and a value without
                        // separatorToken sets both. A split into any other number of parts is
                        // ignored without a log line.
                        if (margin.Contains(separatorToken))
                        {
                            string[] parts = margin.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length == 2)
                            {
                                // X
                                if (!Double.TryParse(parts[0], out double f))
                                {
                                    bGood = false;
                                    Logger.Log("Could not parse horizontal margin in [visualGUI margin] [" + parts[0] + "]" + ", will just use default margin.", Logger.Verbosity.DEFAULT);
                                }

                                // Y
                                if (!Double.TryParse(parts[1], out double f2))
                                {
                                    bGood = false;
                                    Logger.Log("Could not parse vertical margin in [visualGUI margin] [" + parts[1] + "]" + ", will just use default margin.", Logger.Verbosity.DEFAULT);
                                }

                                if (!bGood)
                                {
                                    Logger.Log("[visualGUI margin] not used.", Logger.Verbosity.DEFAULT);
                                }
                                else if (f >= 0 && f2 >= 0)
                                {
                                    // Zero is allowed here. For example, parts "0" and "30" give
                                    // width 0 and height 30.
                                    Margin.Width = f;
                                    Margin.Height = f2;
                                }
                                else
                                {
                                    Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_MarginDefault, Margin), Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                        else
                        {
                            if (!Double.TryParse(margin, out Double f))
                            {
                                bGood = false;
                                Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_MarginIsNotaNumber, f, Margin), Logger.Verbosity.DEFAULT);
                            }
                            else if(f >= 0)
                            {
                                // Example: a single 20 gives a 20 by 20 margin. A negative number
                                // is logged and keeps 50 by 50.
                                Margin.Width = Margin.Height = f;
                            }
                            else
                            {
                                Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_MarginForSquareBox, Margin), Logger.Verbosity.DEFAULT);
                            }
                            
                        }
                    }
                }
            }

            // size
            //in Points.
            var size = el.GetAttribute(WebAPISignaturePDFJAR.PAGE_SIZE);
            // Size is split without checking separatorToken and needs exactly two parts. A single
            // number such as "80" is dropped without a log line.
            if (!String.IsNullOrEmpty(size))
            {
                string[] parts = size.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    bool bGood = true;

                    // X
                    if (!Double.TryParse(parts[0], out Double f))
                    {
                        bGood = false;
                        Logger.Log("Could not parse signature image width in [visualGUI page_size] [" + parts[0] + "]" + ", will just use default width.", Logger.Verbosity.DEFAULT);
                    }

                    // Y
                    if (!Double.TryParse(parts[1], out Double f2))
                    {
                        bGood = false;
                        Logger.Log("Could not parse signature image height in [visualGUI page_size] [" + parts[1] + "]" + ", will just use default height.", Logger.Verbosity.DEFAULT);
                    }

                    if (!bGood)
                    {
                        Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_SizeDefaultTo, Size), Logger.Verbosity.DEFAULT);
                    }
                    else if (f > 0 && f2 > 0)
                    {
                        // Both dimensions must be strictly positive, unlike margins and
                        // coordinates, which accept 0. "120;60" gives 120 by 60, while "0;60"
                        // keeps 100 by 50.
                        Size.Width = f;
                        Size.Height = f2;
                    }
                    else
                    {
                        Logger.Log(String.Format(Messages.Debug_WebAPI_VisualParam_SizeNotPositiveDefaultTo, Size), Logger.Verbosity.DEFAULT);
                    }
                }
            }
        }

        /// <summary>Possiable placement for signature image within document</summary>
        public enum ePlacement
        {
            /// <summary>
            /// Set only when pageArea parses to two non-negative numbers. The other members anchor
            /// the image to a page corner.
            /// </summary>
            Coords,
            /// <summary>Anchor image so its TopLeft is at numerically lower position than other anchor options</summary>
            TopLeft, 
            /// <summary>Anchor image so its TopRight is at numerically lower left than other anchor options</summary>
            TopRight,
            /// <summary>Anchor image so its BottomLeft is at numerically higher position than other anchor options</summary>
            BottomLeft,
            /// <summary>Anchor image so its BottomLeft is numerically higher right than other anchor options</summary>
            BottomRight,
        };

       /// <summary>The integer page number at which the signature image will be visualised</summary>
        public int Page = 1; //when 0 = undefined
        /// <summary>The placement, size and margin parameters defined at percentages of page width and height</summary>
        public ePlacement Placement = ePlacement.BottomRight;
        /// <summary>
        /// Stays at its default unless the Coords path assigns both X and Y.
        /// </summary>
        public Vector2 Position = new Vector2(); //when form'd "x,y" E.g "100,250"
        public SizeD Size;
        public SizeD Margin;
    }
}
