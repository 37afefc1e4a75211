using System;
using System.Web;
using SnmpSharpNet;
using Teltemex;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Teltemex {
    /// <summary>
    /// SNMP object ids for the muxer. Scalar nodes end in .0. Table column nodes end in a dot so
    /// that a row index can be appended, e.g. row 3 of InStatsBitrate is
    /// 1.3.6.1.4.1.35109.1.1.1.2.10.1.1.3.3.
    /// </summary>
    public class TeltemexMuxerMib
   {
        /// <summary>
        /// Each prefix ends with a dot so that a suffix can be appended directly.
        /// </summary>
        public const string oidMuxMibBaseOid = "1.3.6.1.4.1.35109.1.1.1.";
        public const string oidMuxMibMainSettings ="1.3.6.1.4.1.35109.1.1.1.1.";
        public const string oidMuxMibStatisticsOid = "1.3.6.1.4.1.35109.1.1.1.2.";
        public const string oidMuxMibInStatsEntry = "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.";
        public const string oidMuxMibInputInfoEntry = "1.3.6.1.4.1.35109.1.1.1.2.20.1.1.";

       /// <summary>
       /// One MIB node: its OID, an optional next OID, and the last stored value.
       /// </summary>
       public class MibObject {
            public MibObject(int id, string oid, string next) {
                ID = id;
                OID = oid;
                OID_next = next;
                // Value stays at -1 until something assigns it.
                Value = -1;
            }
            public int ID;       // object id
            public string OID;   // oid
            public string OID_next;   // next oid
            public Int64 Value;  // and value
        }

        /// <summary>
        /// These fields are static, so every request in the application domain shares them, Value
        /// included. All scalar nodes use ID 0 and an empty next OID, which leaves OID as the only
        /// thing that tells them apart.
        /// </summary>
        public static TeltemexMuxerMib.MibObject mibNodeOutBitrate = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.1.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeTsId = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.2.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeNwId  = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.3.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeStartStop = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.4.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeAutostart = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.5.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeGetCompleteInputInfo = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.7.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeXmlConfigInput = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.8.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeXmlConfigOutput = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.9.0", "");
        /// <summary>
        /// _InterfaceList reads this node's value as a string holding XML.
        /// </summary>
        public static TeltemexMuxerMib.MibObject mibNodeXmlAdaptersList = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.10.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeOrgNwId = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.11.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeSiXmlFilepath = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.12.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeVerbLevel = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.13.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeInputDelete = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.14.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeInputAdd = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.15.0", "");

        // muxer statistics
        public enum eStartStop { eStop = 0x00, eStart = 0x01 };
        public static TeltemexMuxerMib.MibObject mibNodeStatsRunningUp = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.1.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeMuxerStatus = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.2.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeStatsTotalCCErrors = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.3.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeActualOutBitrate = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.4.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeLicenseState = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.5.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeLicenseCompany = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.6.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeDeviceId = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.7.0", "");
        public static TeltemexMuxerMib.MibObject mibNodeLastErrorMessage = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.8.0", "");

        // Input statistics
        public static TeltemexMuxerMib.MibObject mibNodeInStatsIndex = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.1.", "");
        /// <summary>
        /// Column nodes: append the input's row index to OID before a get.
        /// </summary>
        public static TeltemexMuxerMib.MibObject mibNodeInStatsCCErrors = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.2.", "");
        public static TeltemexMuxerMib.MibObject mibNodeInStatsBitrate = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.3.", "");
        public static TeltemexMuxerMib.MibObject mibNodeInStatsSignalStatus = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.4.", "");
        public static TeltemexMuxerMib.MibObject mibNodeInStatsNumFailovers = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.5.", "");
        public static TeltemexMuxerMib.MibObject mibNodeInStatsPacketsInBuf = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.6.", "");
        // Scan info and config
        public static TeltemexMuxerMib.MibObject mibNodeSingleInputScanInfo = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.20.1.1.2.", "");
        /// <summary>
        /// Same row scheme, but under the input info table prefix oidMuxMibInputInfoEntry.
        /// </summary>
        public static TeltemexMuxerMib.MibObject mibNodeSingleInputConfig = new TeltemexMuxerMib.MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.20.1.1.3.", "");
    }
}
