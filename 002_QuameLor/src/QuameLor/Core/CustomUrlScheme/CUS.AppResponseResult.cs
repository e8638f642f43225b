/*
 * Declares the private result codes OK, CANCEL and ERROR for CUS; numbering starts at 1, so CANCEL
 * is 2 and ERROR is 3.
 */
using System.Web;
using System.Windows.Forms;
using QuameLor.Core.ClassExtensions;
using SBSocketServer;
using SBHTTPServer;
using SBHTTPConst;
using System.Resources;
using Ini;
using SBHTTPSClient;
using Dalvavia.Signer;
using SBSocketClient;
using QuameLor.Core.PELDERIA.XHR;
using static QuameLor.Core.CustomUrlScheme.PELDERIATask;

namespace QuameLor.Core.CustomUrlScheme {
    public partial class CUS {
        private enum AppResponseResult { OK = 1, CANCEL, ERROR };
    }
}
