// Members of Util that only the older copy (005_QuameLorCore/src/Util*.cs, left out of the build)
// has and that callers use, joined into 002's Util.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace QuameLor.Core
{
    public partial class Util
    {
    }
}
