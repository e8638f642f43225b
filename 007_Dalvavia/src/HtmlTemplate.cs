/*
 * Fills a text template in four passes over the same string: it expands <repeat> blocks, keeps or
 * drops <if> blocks, swaps $Name$ markers for values from the GetProperty callback, and swaps
 * %%key%% markers for text from the Localizer callback. GetElementPos locates the first element
 * with a given name and its closing tag. Each element pass rewrites that span and searches again
 * from the start until none is left. Because repeats run first, the index text they substitute can
 * feed later if conditions and $ names. Any error is logged with the scan positions and rethrown
 * wrapped.
 */
using System;
using Dalvavia;

namespace Dalvavia
{
  public class HtmlTemplate
  {
    /// <summary>
    /// Returns a property's value as text; the last argument is passed through unchanged from
    /// Fill's GetPropertyParameter.
    /// </summary>
    public delegate string GetPropertyHandler(string PropertyName, string Language, object GetPropertyParameter);
    public delegate string LocalizeHandler(string KeyName, string Language);

    public static string Fill(string Template, string Language, GetPropertyHandler GetProperty, object GetPropertyParameter, LocalizeHandler Localizer)
    {
      int n;                // scan position inside a tag
      int iStart = 0;       // start position of open tag
      int iStartEnd = 0;    // end position of open tag
      int iFinish = 0;      // start position of close tag
      int iFinishEnd = 0;   // end position of close tag
      string result = Template;
      string elementName = "";

      try
      {
        // parse <repeat /> elements
        while (GetElementPos(result, "repeat", out elementName, out iStart, out iStartEnd, out iFinish, out iFinishEnd))
        {
          var openElem = result.Substring(iStart, iStartEnd - iStart);
          // The attribute value runs from just after the opening quote to the next quote. Without
          // GetProperty the count is "0" and the block is removed. An empty value also counts as
          // 0, a non-integer throws, and a tag without count= is emitted once.
          var iIndex = openElem.IndexOf("count=\"");
          int iCount;
          if (iIndex > 0)
          {
            for (n = iIndex + 7; openElem[n] != '"'; n++)
              ;
            var PropertyName = (openElem.Substring(iIndex + 7, n - iIndex - 7));
            var PropertyValue = (GetProperty != null) ? GetProperty(PropertyName, Language, GetPropertyParameter) : "0";
            try
            {
              iCount = (PropertyValue != "") ? Convert.ToInt32(PropertyValue) : 0;
            }
            catch
            {
              throw new Exception("HtmlTemplate.Fill - unable to evaluate counter property " + PropertyName);
            }
          }
          else iCount = 1;

          iIndex = openElem.IndexOf("tag=\"");
          string TagPattern;
          if (iIndex > 0)
          {
            for (n = iIndex + 5; openElem[n] != '"'; n++)
              ;
            TagPattern = (openElem.Substring(iIndex + 5, n - iIndex - 5));
          }
          else TagPattern = "";

          var pattern = result.Substring(iStartEnd, iFinish - iStartEnd);
          var replacement = "";
          for (var indexElem = 0; indexElem < iCount; indexElem++)
          {
            if (TagPattern != "")
            {
              openElem = pattern;
              openElem = openElem.Replace((TagPattern + "+1"), (indexElem + 1).ToString());
              openElem = openElem.Replace(TagPattern, indexElem.ToString());
            }
            else
              openElem = pattern;
            replacement += openElem;
          }

          // The whole element, tags included, is replaced by the copies; a count of 0 removes it.
          result = result.Remove(iStart, (iFinishEnd - iStart));
          result = result.Insert(iStart, replacement);
        }

        // parse <if /> elements
        while (GetElementPos(result, "if", out elementName, out iStart, out iStartEnd, out iFinish, out iFinishEnd))
        {
          bool fCondition = false;
          var openElem = result.Substring(iStart, iStartEnd - iStart);
          var iIndex = openElem.IndexOf("condition=\"");
          if (iIndex > 0)
          {
            for (n = iIndex + 11; openElem[n] != '"'; n++)
              ;
            string PropertyName = (openElem.Substring(iIndex + 11, n - iIndex - 11));
            // The block is kept only when the property is exactly "1"; a missing condition
            // attribute or a null GetProperty drops it.
            fCondition = (GetProperty != null && GetProperty(PropertyName, Language, GetPropertyParameter) == "1");

          }
          var block = result.Substring(iStartEnd, iFinish - iStartEnd);
          result = result.Remove(iStart, (iFinishEnd - iStart));
          if (fCondition)
            result = result.Insert(iStart, block);
        }

        // Replace variables $Property$
        iStart = 0;
        while ((iStart = result.IndexOf("$", iStart)) >= 0)
        {
          iFinish = result.IndexOf("$", iStart + 1);
          if (iFinish < 0)
            break;

          var PropertyName = result.Substring(iStart + 1, iFinish - iStart - 1);
          // When GetProperty is null, every marker is removed, since "" differs from any non-empty
          // name.
          var PropertyValue = GetProperty != null ? GetProperty(PropertyName, Language, GetPropertyParameter) : "";
          // A value equal to the name itself counts as unresolved: the marker stays and scanning
          // resumes after its closing $. Otherwise the marker is replaced, and a null value
          // removes it with a warning. Scanning then resumes after the inserted text, so $ signs
          // inside values are not expanded again. Example: "Total: $Amount$" with Amount "12.50"
          // gives "Total: 12.50".
          if (PropertyValue != PropertyName)
          {
            result = result.Remove(iStart, iFinish - iStart + 1);
            if (PropertyValue != null)
              result = result.Insert(iStart, PropertyValue);
            else Utils.Log(Utils.LogLevels.Warning, "!!! HtmlTemplate.Fill - GetProperty('{0}', '{1}') returned null", PropertyName, Language);

            iStart += (PropertyValue != null ? PropertyValue.Length : 0);
          }
          else
            iStart = iFinish + 1;
        }

        // Parse %% keys %%
        iStart = 0;
        while ((iStart = result.IndexOf("%%", iStart)) >= 0)
        {
          iFinish = result.IndexOf("%%", iStart + 2);
          if (iFinish < 0)
            break;

          var keyName = result.Substring(iStart + 2, iFinish - iStart - 2);
          var value = (Localizer != null) ? Localizer(keyName, Language) : keyName;
          // Without a Localizer the key comes back unchanged and the marker is kept. A translated
          // marker is replaced, and scanning resumes after the inserted text.
          if (value != keyName)
          {
            result = result.Remove(iStart, iFinish - iStart + 2);
            result = result.Insert(iStart, value);
            iStart += value.Length;
          }
          else
            iStart = iFinish + 1;
        }

        return result;
      }
      catch (Exception e)
      {
        // The message carries the scan positions at the moment of failure, and the original
        // exception is kept as InnerException.
        var Msg = string.Format("Error parsing HTML template (iStart={0}, iStartEnd={1}, iFinish={2}, iFinishEnd={3}, elementName='{4}', error='{5}')", iStart, iStartEnd, iFinish, iFinishEnd, elementName, e.Message.Replace("\r\n", " "));
        Utils.Log(Utils.LogLevels.Error, Msg, new object[] { });
        Utils.Log(Utils.LogLevels.Error, "Exception info: {0}", new object[] { e.ToString() });
        throw new System.Exception(Msg, e);
      }
    }

    /// <summary>
    /// Finds the first "&lt;"+ElementName anywhere, including longer names such as "&lt;repeat2",
    /// and reads the full name up to a space, '&gt;' or '/' to find the matching "&lt;/full&gt;".
    /// OpenTagEnd and CloseTagEnd point just past the '&gt;'. With no closing tag, both close
    /// positions equal OpenTagBegin, so the caller's block length goes negative and Fill throws. A
    /// same-named element inside the block throws, so nesting needs distinct suffixes, e.g.
    /// "&lt;repeat1&gt;" inside "&lt;repeat2&gt;".
    /// </summary>
    private static bool GetElementPos(string Data, string ElementName, out string FullElementName, out int OpenTagBegin, out int OpenTagEnd, out int CloseTagBegin, out int CloseTagEnd)
    {
      int n;

      FullElementName = "";
      OpenTagEnd = CloseTagBegin = CloseTagEnd = 0;

      OpenTagBegin = Data.IndexOf("<" + ElementName);
      if (OpenTagBegin >= 0)
      {
        // Get full element's tag name (in case there are "<repeat row1="
        for (n = OpenTagBegin + ElementName.Length + 1; Data[n] != ' ' && Data[n] != '>' && Data[n] != '/'; n++)
          ;
        FullElementName = Data.Substring(OpenTagBegin + 1, n - OpenTagBegin - 1);

        OpenTagEnd = Data.IndexOf(">", OpenTagBegin + +1);
        OpenTagEnd = (OpenTagEnd > 0) ? OpenTagEnd + 1 : OpenTagBegin;

        CloseTagBegin = Data.IndexOf("</" + FullElementName + ">");
        if (CloseTagBegin < 0)
        {
          CloseTagBegin = CloseTagEnd = OpenTagBegin;
        }
        else
        {
          CloseTagEnd = Data.IndexOf(">", CloseTagBegin + 1);
          CloseTagEnd = (CloseTagEnd > 0) ? CloseTagEnd + 1 : OpenTagBegin;
        }

        var NestedStart = Data.IndexOf("<" + FullElementName, OpenTagEnd);
        if (NestedStart >= 0 && NestedStart < CloseTagBegin)
        {
          // Only a following space or '>' counts as the same name, so "<repeat10" inside
          // "<repeat1" is not treated as nesting.
          var c = Data[NestedStart + 1 + FullElementName.Length];
          if (c == ' ' || c == '>')
            throw new Exception("DocInfoToHtml - error parsing HTML template. Nested tags not enabled: " + Data.Substring(OpenTagBegin, OpenTagEnd - OpenTagBegin));
        }

        return true;
      }
      return false;
    }

  }
}
