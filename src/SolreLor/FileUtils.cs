using System.IO;
using System.Security;
using System.Xml.Linq;

namespace SolreLor
{
    /// <summary>
    /// File helpers for the local cache and the shipped config files.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Deletes the file if it is there.
        /// </summary>
        public static void FileDelete(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Writes the bytes over any old file, creating the folder when missing.
        /// </summary>
        public static void WriteAllBytes(string path, byte[] bytes)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// The file's bytes in a stream positioned at the start, or null when there is no file.
        /// </summary>
        public static MemoryStream ReadFileByBytes(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            byte[] bytes = File.ReadAllBytes(path);
            MemoryStream stream = new MemoryStream();
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The root element of an XML file, or null when the file is missing or not XML.
        /// </summary>
        public static SecurityElement ReadXMLFile(string path)
        {
            if (!File.Exists(path))
            {
                LogUtils.LogWarning("xml file not found: " + path);
                return null;
            }
            try
            {
                return ToSecurityElement(XDocument.Load(path).Root);
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
                return null;
            }
        }

        // SecurityElement.FromString parses nothing on .NET, so the tree is built from System.Xml.
        // SecurityElement keeps values escaped and Attribute() unescapes them.
        private static SecurityElement ToSecurityElement(XElement element)
        {
            SecurityElement result = new SecurityElement(element.Name.LocalName);
            foreach (XAttribute attribute in element.Attributes())
            {
                result.AddAttribute(attribute.Name.LocalName, SecurityElement.Escape(attribute.Value));
            }
            foreach (XElement child in element.Elements())
            {
                result.AddChild(ToSecurityElement(child));
            }
            if (!element.HasElements && element.Value.Length > 0)
            {
                result.Text = SecurityElement.Escape(element.Value);
            }
            return result;
        }
    }
}
