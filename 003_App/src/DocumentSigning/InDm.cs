/*
 * Wraps a data message envelope with a direction taken from a source string, and routes type
 * labels and completion callbacks through the ribbon view's settings, falling back to an empty
 * label or a null callback result when no settings exist.
 */
using System;
using System.IO.Compression;
using System.Xml;
using QuameLor.ISDS;
using QuameLor.ISDS.Model;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;

namespace DocumentSigning
{
  public class IsdsException : Exception
  {
    public IsdsException(string message) : base(message)
    {
    }
  }

  public class MessageInfo : MessageBase
  {
    public DataMessageType Type;
    public MessageInfo(XmlElement dmEnvelope, string appInfoData, string type) : base(dmEnvelope, appInfoData, type)
    {
      // Only exact, case-sensitive FromISDS or FromInfo set Type; other values or null leave its
      // default.
      if (type != null)
      {
        if (type.Equals("FromISDS"))
        {
          Type = DataMessageType.SENT;
        }
        else if (type.Equals("FromInfo"))
        {
          Type = DataMessageType.DELIVERY;
        }
      }

      RibbonTabView?.ActualSettings?.WaitForPdfProcessor(true);
    }

    public string GetTypeLabel()
    {
      var settings = RibbonTabView?.ActualSettings;
      return settings != null ? settings.GetAnnouncementString(this.Type) : "";
    }
    public void RaiseCompleted(CallbackTypes.CompletionHandler dlgt)
    {
      if (dlgt == null)
        return;
      if (RibbonTabView?.ActualSettings != null)
        RibbonTabView.ActualSettings.ProcessAnnouncements(dlgt);
      else dlgt(null);
    }
  }
}
