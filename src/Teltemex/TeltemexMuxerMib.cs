/*
 * Holds the SNMP object identifiers of the muxer's MIB, both as string prefixes and as shared
 * static MibObject instances that other code reads by OID. Every identifier sits under
 * 1.3.6.1.4.1.35109.1.1.1., inside the standard private-enterprises arc 1.3.6.1.4.1. Scalar
 * objects end in .0, the SNMP instance suffix. Table columns end in a bare dot and need a row
 * index appended.
 */
using System;
using System.Web;
using SnmpSharpNet;
using Teltemex;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Teltemex {
    public class TeltemexMuxerMib
   {
        /// <summary>
        /// The other prefix constants extend this one; each keeps its trailing dot so a suffix can
        /// be concatenated directly.
        /// </summary>
        public const string oidMuxMibBaseOid = "1.3.6.1.4.1.35109.1.1.1.";
        public const string oidMuxMibMainSettings ="1.3.6.1.4.1.35109.1.1.1.1.";
        public const string oidMuxMibStatisticsOid = "1.3.6.1.4.1.35109.1.1.1.2.";
        /// <summary>
        /// Row prefix of the input statistics table. Appending a column number and a row index
        /// gives a cell: adding "3.2" gives ...2.10.1.1.3.2, which is also the
        /// mibNodeInStatsBitrate prefix followed by row 2.
        /// </summary>
        public const string oidMuxMibInStatsEntry = "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.";
        public const string oidMuxMibInputInfoEntry = "1.3.6.1.4.1.35109.1.1.1.2.20.1.1.";

       /// <summary>
       /// Pairs an OID string with a 64-bit value; every instance here is built with ID 0 and an
       /// empty OID_next.
       /// </summary>
       public class MibObject {
            public MibObject(int id, string oid, string next) {
                ID = id;
                OID = oid;
                OID_next = next;
                // Value starts at -1 until some code assigns it.
                Value = -1;
            }
            public int ID;       // object id
            public string OID;   // oid
            public string OID_next;   // next oid
            public Int64 Value;  // and value
        }

        /// <summary>
        /// These fields are static and mutable, so a Value written through one is seen by every
        /// user of the class in the application domain.
        /// </summary>
        public static MibObject mibNodeOutBitrate = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.1.0", "");
        public static MibObject mibNodeTsId = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.2.0", "");
        public static MibObject mibNodeNwId  = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.3.0", "");
        public static MibObject mibNodeStartStop = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.4.0", "");
        public static MibObject mibNodeAutostart = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.5.0", "");
        public static MibObject mibNodeGetCompleteInputInfo = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.7.0", "");
        public static MibObject mibNodeXmlConfigInput = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.8.0", "");
        public static MibObject mibNodeXmlConfigOutput = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.9.0", "");
        public static MibObject mibNodeXmlAdaptersList = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.10.0", "");
        public static MibObject mibNodeOrgNwId = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.11.0", "");
        public static MibObject mibNodeSiXmlFilepath = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.12.0", "");
        public static MibObject mibNodeVerbLevel = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.13.0", "");
        public static MibObject mibNodeInputDelete = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.14.0", "");
        public static MibObject mibNodeInputAdd = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.1.15.0", "");

        // muxer statistics
        public enum eStartStop { eStop = 0x00, eStart = 0x01 };
        /// <summary>
        /// Statistics scalars, each ending in the .0 instance suffix like the settings above.
        /// </summary>
        public static MibObject mibNodeStatsRunningUp = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.1.0", "");
        public static MibObject mibNodeMuxerStatus = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.2.0", "");
        public static MibObject mibNodeStatsTotalCCErrors = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.3.0", "");
        public static MibObject mibNodeActualOutBitrate = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.4.0", "");
        public static MibObject mibNodeLicenseState = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.5.0", "");
        public static MibObject mibNodeLicenseCompany = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.6.0", "");
        public static MibObject mibNodeDeviceId = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.7.0", "");
        public static MibObject mibNodeLastErrorMessage = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.8.0", "");

        // Input statistics
        public static MibObject mibNodeInStatsIndex = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.1.", "");
        /// <summary>
        /// Column prefixes: appending a row index such as "4" gives
        /// 1.3.6.1.4.1.35109.1.1.1.2.10.1.1.2.4, this column's cell in row 4.
        /// </summary>
        public static MibObject mibNodeInStatsCCErrors = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.2.", "");
        public static MibObject mibNodeInStatsBitrate = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.3.", "");
        public static MibObject mibNodeInStatsSignalStatus = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.4.", "");
        public static MibObject mibNodeInStatsNumFailovers = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.5.", "");
        public static MibObject mibNodeInStatsPacketsInBuf = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.10.1.1.6.", "");
        // Scan info and config
        public static MibObject mibNodeSingleInputScanInfo = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.20.1.1.2.", "");
        /// <summary>
        /// Column of the second table, whose row prefix is oidMuxMibInputInfoEntry; a row index is
        /// appended the same way.
        /// </summary>
        public static MibObject mibNodeSingleInputConfig = new MibObject(0, "1.3.6.1.4.1.35109.1.1.1.2.20.1.1.3.", "");
    }
}
