/*
 * Parses a search result from XML into a total count, a page number and DataBoxInfo items. Items
 * stays null when no list node is found. GetItemStrings gives one string per item.
 */
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace App.Signing
{
    public class SearchResponse : DataBoxResponseBase
    {
        public int TotalCount, PageNumber;
        public List<DataBoxInfo> Items;

        public SearchResponse(HttpWebResponse response) : base(response)
        {
        }

        public SearchResponse(XmlElement element) : base(element)
        {
            // A missing or non-numeric value leaves 0.
            int.TryParse(IsdsClient.GetElementText(element, StringTable.GetString2(350315), StringTable.GetString2(313522)), out TotalCount);
            int.TryParse(IsdsClient.GetElementText(element, StringTable.GetString2(350336), StringTable.GetString2(313522)), out PageNumber);

            var itemNodes = element.GetElementsByTagName(StringTable.GetString2(350264), StringTable.GetString2(313522));
            if (itemNodes != null)
            {
                if (itemNodes.Count > 0)
                {
                    Items = new List<DataBoxInfo>();

                    // Only the first list node's children become items, and each is cast to
                    // XmlElement.
                    foreach (XmlNode node in itemNodes[0].ChildNodes)
                    {
                        var item = new DataBoxInfo((XmlElement) node);
                        Items.Add(item);
                    }
                }
            }
        }

        public string[] GetItemStrings()
        {
            // Null Items gives a zero-length array, so the loop never runs.
            var result = new string[Items?.Count ?? 0];

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = Items[i].ToString();
            }

            return result;
        }
    }
}
