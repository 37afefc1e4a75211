/*
 * Turns an XML list of interfaces into an array of records. From each child element it reads the
 * type and direction attributes, plus either asi_slot or local_ip. The XML comes either from a
 * file path or from the adapters-list OID read over SNMPv1, and both constructors hand the root
 * element to Update. GetAsiPortByIndex then picks out ASI slots by direction and position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Teltemex
{
    class _InterfaceList
    {
        private const string m_TypeAttr = "type";
        private const string m_InterfaceAttr = "local_ip";
        private const string m_AsiSlotAttr = "asi_slot";
        private const string m_DirAttr = "direction";
        private _Default m_pMasterPage = null;
        public _InterfaceInfoStruct[] m_IntList = null;

        private string docPath = "~/App_Data/App_LocalResources/Inputs.xml";

        public class _InterfaceInfoStruct
        {
            public string m_Interface;
            public string m_Type;
            public string m_Direction;
            public string m_ASI_port;
        }

        /// <summary>
        /// Unlike the SNMP constructor, a load error here propagates to the caller.
        /// </summary>
        public _InterfaceList(_Default master, string doc) {
            m_pMasterPage = master;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(doc);
            Update(xmldoc.DocumentElement);
        }

        public _InterfaceList( _Default master, SnmpSharpNet.SimpleSnmp SnmpClient ) 
        {   
            m_pMasterPage = master;
            // try to load interface list from MUX service
            XmlDocument xmldoc = new XmlDocument();
            try {
                // If the Get fails or returns null, xmldoc stays empty and its DocumentElement is
                // null. Update's catch then leaves m_IntList null.
                Dictionary<SnmpSharpNet.Oid, SnmpSharpNet.AsnType> ret = SnmpClient.Get(SnmpSharpNet.SnmpVersion.Ver1, new string[] { TeltemexMuxerMib.mibNodeXmlAdaptersList.OID });
                if (ret != null) {
                    // The indexer throws when the reply lacks this OID; the empty catch treats
                    // that like a failed Get.
                    SnmpSharpNet.AsnType value = ret[new SnmpSharpNet.Oid(TeltemexMuxerMib.mibNodeXmlAdaptersList.OID)];
                    xmldoc.LoadXml(value.ToString());
                }
            }
            catch (System.Exception) {
            }
            // update interface list according to the list loaded from muxer service
            Update(xmldoc.DocumentElement);
        }

        /// <summary>
        /// Index is zero-based and counts only DVB-ASI entries whose direction contains the given
        /// text. For example, with entries ASI in slot 1, IP in, ASI in slot 2, direction "in" with
        /// index 1 returns "2". No match returns an empty string.
        /// </summary>
        public string GetAsiPortByIndex(string direction, int index) {
            int cm = 0;
            if (m_IntList != null) {
                for (int m = 0; m < m_IntList.Length; m++) {
                    // Slots after a failed child are null, so the scan stops at the first one.
                    if (m_IntList[m] == null) break;
                    if (m_IntList[m].m_Direction.Contains(direction) &&
                        m_IntList[m].m_Type.Equals("DVB-ASI")) {
                        if (cm == index)
                            return (m_IntList[m].m_ASI_port);
                        else
                            cm++;
                    }
                }
            }
            return "";
        }
        
        public void Update(XmlElement root) {
            try {
                // The array is sized to every child node. The first child missing a needed
                // attribute throws and ends the loop, so its slot and all later ones stay null.
                m_IntList = new _InterfaceInfoStruct[root.ChildNodes.Count];
                for (int i = 0; i < root.ChildNodes.Count; i++) {
                    // Filled apart and stored only when complete, so a failing child leaves its slot null.
                    _InterfaceInfoStruct entry = new _InterfaceInfoStruct();
                    entry.m_Type = root.ChildNodes.Item(i).Attributes[m_TypeAttr].Value;
                    entry.m_Direction = root.ChildNodes.Item(i).Attributes[m_DirAttr].Value;
                    
                    if (entry.m_Type.Equals("DVB-ASI")) {
                        entry.m_Interface = "ASI slot #"+ root.ChildNodes.Item(i).Attributes[m_AsiSlotAttr].Value;
                        // Non-ASI entries keep m_ASI_port null and show their local_ip as
                        // m_Interface.
                        entry.m_ASI_port = root.ChildNodes.Item(i).Attributes[m_AsiSlotAttr].Value;
                    } else {
                        entry.m_Interface = root.ChildNodes.Item(i).Attributes[m_InterfaceAttr].Value;
                    }
                    m_IntList[i] = entry;
                }
            }
            catch { }
        }
    }
}
