/*
 * Keeps highlight colors for messages, grouped by scheme name, in memory and in a JSON file in the
 * user's home folder. The constructor loads the file. GetColor, SetColor and RemoveColor all build
 * the entry key the same way: the message id, plus a fixed suffix when the message type is
 * ARCHIVED. SetColor and RemoveColor write the file after each change unless a batch is open.
 * BeginBatch and EndBatch defer those writes to a single save. Save writes only when a change has
 * been made since the last successful write.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using QuameLor.ISDS.Model;

namespace DocumentSigning
{
    public class HighlightStore
    {
        private const string HighlightingKey = "highlighting";

        /// <summary>
        /// Outer key is the scheme name; inner key is the message id, with the archived suffix when
        /// it applies; the value is the highlight color.
        /// </summary>
        private Dictionary<string, Dictionary<string, Color>> highlights;
        /// <summary>
        /// While true, SetColor and RemoveColor only change memory and leave saving to EndBatch.
        /// </summary>
        private bool isBatching;
        /// <summary>
        /// Set by every real change and cleared only after a successful write, so a failed Save is
        /// retried by the next one.
        /// </summary>
        private bool isDirty;

        public HighlightStore()
        {
            Load();
        }

        private string GetFilePath()
        {
            return Path.Combine(QuameLor.Core.Util.GetHomeFolder(null), "hgl.hgl");
        }

        /// <summary>
        /// The map is reset before reading, so a missing or unreadable file leaves an empty store
        /// instead of throwing. A failure inside one array element skips only that element. A
        /// failure to read or parse the whole file is logged.
        /// </summary>
        private void Load()
        {
            highlights = new Dictionary<string, Dictionary<string, Color>>();

            try
            {
                if (!File.Exists(GetFilePath()))
                {
                    return;
                }

                JArray schemes;
                if ((schemes = (JObject.Parse(File.ReadAllText(GetFilePath()))?.GetValue("highlighting") as JArray)) != null)
                {
                    foreach (JToken scheme in schemes.Children())
                    {
                        try
                        {
                            foreach (JProperty property in scheme.Children<JProperty>())
                            {
                                LoadScheme(property);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception e)
            {
                QuameLor.Core.Logging.Logger.Log(string.Format(MessageStrings.c08f9929d101551add6612a6850e54c32(306807), e), QuameLor.Core.Logging.Logger.Verbosity.ERROR);
            }
        }

        /// <summary>
        /// Writes the same nesting that Load reads: a root property holding an array with one
        /// single-property object per scheme. Each scheme holds an array with one single-property
        /// object per message key, and its color is stored as a hex string.
        /// </summary>
        private void Save()
        {
            if (!isDirty)
            {
                return;
            }

            try
            {
                string rootKey = MessageStrings.c08f9929d101551add6612a6850e54c32(306782);
                var root = new JObject(
                    new JProperty(rootKey, new JArray(
                        highlights.Keys.Select(schemeName => {

                            return new JObject(
                                    new JProperty(schemeName, new JArray(
                                        highlights[schemeName].Keys.Select(itemKey => {
                                            return new JObject(
                                                new JProperty(itemKey, QuameLor.Core.Util.ColorToHex(highlights[schemeName][itemKey])));
                                        })))
                                    );
                        }))));
                string filePath = GetFilePath();

                // The hidden attribute is cleared before writing, because File.WriteAllText fails
                // on an existing hidden file. It is set again after the write.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.SetAttributes(filePath, System.IO.File.GetAttributes(filePath) & ~FileAttributes.Hidden);
                }
                System.IO.File.WriteAllText(filePath, JsonConvert.SerializeObject(root, Formatting.Indented));
                System.IO.File.SetAttributes(filePath, System.IO.File.GetAttributes(filePath) | FileAttributes.Hidden);

                isDirty = false;
            }
            catch (Exception e)
            {
                QuameLor.Core.Logging.Logger.Log(string.Format(MessageStrings.c08f9929d101551add6612a6850e54c32(306910), e), QuameLor.Core.Logging.Logger.Verbosity.ERROR);
            }
        }

        public void BeginBatch()
        {
            isBatching = true;
        }

        /// <summary>
        /// Saves once for the whole batch, and writes nothing if no change was made. Without a
        /// preceding BeginBatch this does nothing.
        /// </summary>
        public void EndBatch()
        {
            if (isBatching)
            {
                Save();
                isBatching = false;
            }
        }

        /// <summary>
        /// A duplicate message key throws in Add, which drops the rest of that item object but
        /// keeps earlier entries. A scheme name that is already loaded makes highlights.Add throw,
        /// which Load's per-element catch swallows, so the first occurrence wins.
        /// </summary>
        private void LoadScheme(JProperty scheme)
        {
            string key = scheme.Name;

            JArray items;
            if ((items = (scheme.Value as JArray)) != null)
            {
                Dictionary<string, Color> colors = new Dictionary<string, Color>();

                foreach (JToken item in items)
                {
                    try
                    {
                        foreach (JProperty property in item.Children<JProperty>())
                        {
                            colors.Add(property.Name, QuameLor.Core.Util.ColorFromHex(property.Value.Value<string>()));
                        }
                    }
                    catch (Exception) { }
                }

                highlights.Add(key, colors);
            }
        }

        /// <summary>
        /// Returns null for a blank scheme or id, an unknown scheme, or a missing key. Because of
        /// the suffix, id "123" archived and id "123" not archived are separate entries.
        /// </summary>
        public Color? GetColor(string schemeName, string messageId, DataMessageType messageType)
        {
            if (string.IsNullOrWhiteSpace(schemeName) || string.IsNullOrWhiteSpace(messageId))
            {
                return null;
            }

            string key = messageId;
            if (messageType == DataMessageType.ARCHIVED)
            {
                key += MessageStrings.c08f9929d101551add6612a6850e54c32(307013);
            }
            if (highlights.ContainsKey(schemeName))
            {
                Dictionary<string, Color> colors = highlights[schemeName];
                if (colors.ContainsKey(key))
                {
                    return colors[key];
                }
            }

            return null;
        }

        public void SetColor(string schemeName, string messageId, Color? color, DataMessageType messageType)
        {
            if (string.IsNullOrWhiteSpace(schemeName) || string.IsNullOrWhiteSpace(messageId))
            {
                return;
            }

            // A null color is treated as removal. RemoveColor saves by itself, so the Save below
            // finds isDirty cleared and does not write a second time.
            if (color == null)
            {
                RemoveColor(schemeName, messageId, messageType);
            }
            else
            {
                string key = messageId;
                if (messageType == DataMessageType.ARCHIVED)
                {
                    key += MessageStrings.c08f9929d101551add6612a6850e54c32(307013);
                }
                if (!highlights.ContainsKey(schemeName))
                {
                    highlights.Add(schemeName, new Dictionary<string, Color>());
                }
                // The indexer overwrites an existing color instead of throwing on the key.
                highlights[schemeName][key] = color.Value;

                isDirty = true;
            }

            if (!isBatching)
            {
                Save();
            }
        }

        /// <summary>
        /// If nothing matches, the method returns without marking a change, so no save happens.
        /// </summary>
        public void RemoveColor(string schemeName, string messageId, DataMessageType messageType)
        {
            if (string.IsNullOrWhiteSpace(schemeName) || string.IsNullOrWhiteSpace(messageId))
            {
                return;
            }

            if (!highlights.ContainsKey(schemeName))
            {
                return;
            }

            Dictionary<string, Color> colors = highlights[schemeName];
            string key = messageId;
            if (messageType == DataMessageType.ARCHIVED)
            {
                key += MessageStrings.c08f9929d101551add6612a6850e54c32(307013);
            }

            if (!colors.ContainsKey(key))
            {
                return;
            }

            colors.Remove(key);
            // A scheme is dropped when its last entry goes, so Save never writes empty scheme
            // arrays.
            if (colors.Count == 0)
            {
                highlights.Remove(schemeName);
            }

            isDirty = true;

            if (!isBatching)
            {
                Save();
            }
        }
    }
}
