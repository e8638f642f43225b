/*
 * Holds operation nodes in first-in, first-out order and can build such a queue from an XML file.
 * LoadFromFile parses the file, converts each child element of the first "Operations" element
 * through XmlValueNode.FromXmlElement and enqueues them in document order. Callers then drain the
 * queue with TakeNextCommand, or inspect its head with PeekNextCommand; both return null once it
 * is empty rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace App.Signing
{
    public class CommandQueue
    {
        private Queue<XmlValueNode> queue;

        public CommandQueue()
        {
            queue = new Queue<XmlValueNode>();
        }

        public CommandQueue(XmlValueNode operation)
            : this()
        {
            AddCommand(operation);
        }

        public void AddCommand(XmlValueNode operation)
        {
            queue.Enqueue(operation);
        }

        public XmlValueNode TakeNextCommand()
        {
            if (queue.Count == 0)
                return null;
            else
                return queue.Dequeue();
        }

        public XmlValueNode PeekNextCommand()
        {
            if (queue.Count == 0)
                return null;
            else
                return queue.Peek();
        }

        public static CommandQueue LoadFromFile(string yourOperationFilePath)
        {
            // The file is decoded as UTF-8 and parsed with reader settings from
            // QuameLor.Core.Util; all three readers are disposed when the method returns.
            using (FileStream fs = System.IO.File.Open(yourOperationFilePath, FileMode.Open, FileAccess.Read))
            using (TextReader reader = new StreamReader(fs, Encoding.UTF8))
            using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, QuameLor.Core.Util.CreateXMLInjectionPreventingSettings()))
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(xmlReader);
                CommandQueue queue = new CommandQueue();

                var operationsNodes = doc.GetElementsByTagName("Operations");
                if (operationsNodes != null)
                {
                    // Only the first "Operations" element is read; later ones, and non-element
                    // children such as text or comments, are ignored.
                    if (operationsNodes.Count > 0)
                    {
                        foreach (var node in operationsNodes[0].ChildNodes)
                        {
                            if ((node as System.Xml.XmlElement) != null)
                            {
                                // An element whose conversion throws is skipped silently, so the
                                // queue may hold fewer commands than the file lists, possibly
                                // none.
                                try
                                {
                                    queue.AddCommand(XmlValueNode.FromXmlElement(node as System.Xml.XmlElement));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }

                return queue;
            }
        }
    }
}
