using System;
using System.Xml;

namespace App.Signing
{
    /// <summary>
    /// One operation of an operations script: the element's name picks the command and the
    /// element's text is its value (a file path for Open, Save and SaveAs).
    /// </summary>
    public abstract class XmlValueNode
    {
        /// <summary>
        /// The element's trimmed text, or null when the command takes none.
        /// </summary>
        public string Param { get; private set; }

        protected XmlValueNode(string param)
        {
            Param = param;
        }

        /// <summary>
        /// Builds the command named by the element (names compared ignoring case). An unknown name
        /// throws, and the caller drops that entry.
        /// </summary>
        public static XmlValueNode FromXmlElement(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));
            string value = string.IsNullOrWhiteSpace(element.InnerText) ? null : element.InnerText.Trim();
            string name = element.LocalName;
            if (Is(name, OpenCommand.CommandName)) return new OpenCommand(value);
            if (Is(name, SignCommand.CommandName)) return new SignCommand(value);
            if (Is(name, TimeStampCommand.CommandName)) return new TimeStampCommand();
            if (Is(name, SaveAsCommand.CommandName)) return new SaveAsCommand(value);
            if (Is(name, SaveCommand.CommandName)) return new SaveCommand(value);
            if (Is(name, OcrCommand.CommandName)) return new OcrCommand();
            if (Is(name, CompressCommand.CommandName)) return new CompressCommand();
            if (Is(name, CloseCommand.CommandName)) return new CloseCommand();
            if (Is(name, ExitCommand.CommandName)) return new ExitCommand();
            throw new NotSupportedException(string.Format("Unknown operation '{0}'.", name));
        }

        private static bool Is(string name, string commandName)
        {
            return string.Equals(name, commandName, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return Param == null ? GetType().Name : GetType().Name + " (" + Param + ")";
        }
    }
}
