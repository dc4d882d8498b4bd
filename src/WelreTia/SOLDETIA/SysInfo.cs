using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace WelreTia.SOLDETIA
{
    /// <summary>
    /// The machine's software and hardware, read when made, for the usage-improvement record that
    /// SoldetiaManager stores every few days. ToString gives one record element; a value that
    /// cannot be read stays empty.
    /// </summary>
    public class SysInfo
    {
        private readonly string _os = Read(delegate { return Environment.OSVersion.VersionString; });
        private readonly string _timeZone = Read(delegate { return TimeZoneInfo.Local.StandardName; });
        private readonly string _language = Read(delegate { return CultureInfo.CurrentUICulture.Name; });
        private readonly string _netFrameworks = Read(delegate { return Environment.Version.ToString(); });
        private readonly string _resolution = Read(delegate
        {
            return Screen.PrimaryScreen.Bounds.Width + "*" + Screen.PrimaryScreen.Bounds.Height;
        });
        private readonly string _cpu = Read(delegate
        {
            return Environment.ProcessorCount + (Environment.Is64BitOperatingSystem ? " x64" : " x86");
        });
        private readonly string _memory = Read(delegate
        {
            return (new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / (1024 * 1024)) + "MB";
        });

        public override string ToString()
        {
            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    writer.WriteStartElement("SysInfo");
                    writer.WriteAttributeString("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    writer.WriteAttributeString("OS", _os);
                    writer.WriteAttributeString("TimeZone", _timeZone);
                    writer.WriteAttributeString("Language", _language);
                    writer.WriteAttributeString("NetFrameworks", _netFrameworks);
                    writer.WriteAttributeString("Resolution", _resolution);
                    writer.WriteAttributeString("CPU", _cpu);
                    writer.WriteAttributeString("Memory", _memory);
                    writer.WriteEndElement();
                }
                return sw.ToString();
            }
        }

        private delegate string Reader();

        private static string Read(Reader reader)
        {
            try
            {
                return reader() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
