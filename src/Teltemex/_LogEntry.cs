/*
 * Adds one log line. The constructor prepends a Message element with ID, Date, time_offset and
 * Text attributes to the given document, saves it to the path and rebinds the grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml;
using System.Web.UI.WebControls;

namespace Teltemex
{
    class _LogEntry
    {
        static readonly string[] Messages = {
            "Log Cleared",
            "Multiplexer is started",
            "Stopped",
            "SNMP Info:"       
        };
        /// <summary>
        /// An error such as an ID outside Messages or a null ExtraInfo is swallowed and stops the
        /// entry before it is added.
        /// </summary>
        public _LogEntry(GridView gv, XmlDocument m_doc, string m_Path, eMessageID msg_id, string ExtraInfo)
        {
            try
            {

                XmlNode el = m_doc.CreateElement("Message");
                XmlNode attr = m_doc.CreateNode(XmlNodeType.Attribute, "ID", "");
                attr.Value = ((int)msg_id).ToString();
                el.Attributes.SetNamedItem(attr);
                attr = m_doc.CreateNode(XmlNodeType.Attribute, "Date", "");
                attr.Value = System.DateTime.Now.ToLocalTime().ToString();
                el.Attributes.SetNamedItem(attr);
                attr = m_doc.CreateNode(XmlNodeType.Attribute, "time_offset", "");
                attr.Value = "";
                el.Attributes.SetNamedItem(attr);
                attr = m_doc.CreateNode(XmlNodeType.Attribute, "Text", "");
                // Text is the message chosen by ID; for example, ID 3 gives "SNMP Info:" followed
                // directly by ExtraInfo.
                attr.Value = Messages[(short)msg_id];
                if (ExtraInfo.Length > 0)
                {
                    attr.Value += ExtraInfo;
                }
                el.Attributes.SetNamedItem(attr);
                // Prepending keeps the newest entry first in the document.
                m_doc.DocumentElement.PrependChild(el);
                m_doc.Save(m_Path);
                gv.DataBind();
            }
            catch (Exception)
            {
            }
        }

        public void Serialize()
        {
        }
    }
}
