namespace QuameLor.Core.Isolation
{
    /// <summary>
    /// Requests that change a PDF through the isolated SignPDF service without signing it, by
    /// signature properties alone (e.g. adding an empty signature field for a given regime).
    /// </summary>
    public static class SignProps
    {
        /// <summary>The regime the service prepares the field (and its later signature) for.</summary>
        public enum RegimeEnum
        {
            eIDAS_320,
            eIDAS_11,
            DigiGov_320
        }

        /// <summary>Adds an empty signature field.</summary>
        public static class Create
        {
            /// <summary>Pipe command of this request; the JSON of <see cref="Params"/> follows it.</summary>
            public const string Name = "createField";

            public class Params : _RequestParams
            {
                /// <summary>For JSON deserialization on the service side.</summary>
                public Params()
                {
                }

                public Params(bool isInvisible, string DocPass, string TSA_Pass, string TSA_URL, string TSA_User, string pages, RegimeEnum regime)
                {
                    IsInvisible = isInvisible;
                    this.DocPass = DocPass;
                    this.TSA_Pass = TSA_Pass;
                    this.TSA_URL = TSA_URL;
                    this.TSA_User = TSA_User;
                    Pages = pages;
                    Regime = regime;
                }

                public bool IsInvisible { get; set; }
                public string DocPass { get; set; }
                public string TSA_Pass { get; set; }
                public string TSA_URL { get; set; }
                public string TSA_User { get; set; }

                /// <summary>Pages the field goes on, as text (e.g. "1").</summary>
                public string Pages { get; set; }

                public RegimeEnum Regime { get; set; }

                /// <summary>The document to change; set by the sender.</summary>
                public string File { get; set; }

                /// <summary>Where the service writes the changed document; set by the sender.</summary>
                public string SaveAs { get; set; }
            }
        }
    }
}
