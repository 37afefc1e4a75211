/*
 * Builds a network and DVB-ASI settings page and applies the changes the user makes there.
 * Page_Load rebuilds everything on every request: a warning table, an editable IP table with one
 * row per listed adapter, and, when the hardware scan finds functions, a table of ASI port
 * directions. OnApplyChanges walks the adapters in the same filtered order and writes each
 * matching row's text boxes back through WMI. It then restarts the firmware if any adapter took
 * the change. OnApplyChangesASI rescans the hardware and reconfigures only the ports whose chosen
 * direction differs from the current one. Both handlers find their rows by table ID and position,
 * so they depend on the layout Page_Load produces.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Management;
using DTAPINET;

namespace OctopusMuxer
{
    public partial class ip_config : System.Web.UI.Page
    {
        /// <summary>
        /// The channel-type constants map to list positions by subtracting one: output (1) is item
        /// 0 and input (2) is item 1 of the direction list. The ioconfig constants below run the
        /// other way round, with input 1 and output 2.
        /// </summary>
        private const int dt_chan_output = 1;
        private const int dt_chan_input = 2;
        private const int dt_ioconfig_input = 1;
        private const int dt_ioconfig_output = 2;
        private const int dt_stream_type_asi_sdi = 1;
        /// <summary>
        /// Tested as a bit in m_Flags; when set, the port's direction can be changed and gets a
        /// drop-down list.
        /// </summary>
        private const int dt_cap_bidir = 2;
        /// <summary>
        /// Bounds both hardware scans and the loops over their results.
        /// </summary>
        private const int maxEntries = 16;
        // Lists
        private DtHwFuncDesc[] pHwFunc;
        /// <summary>
        /// Shared by both scans, which overwrite it through their ref argument. The loops also stop
        /// at maxEntries, so a count above the array length never indexes past it.
        /// </summary>
        private int validEntries = 0;

        /*
         * Prepare ASI configuration change 
         */
        protected void OnApplyChangesASI(Object sender, EventArgs e)
        {
            // The label goes on the form before any work so that a failure message set later is
            // shown; it stays empty on success.
            Label labelComment = new Label();
            this.Page.Form.Controls.Add(labelComment);

            // Created outside the try so the catch can detach it.
            DtDevice dev = new DtDevice();

            try
            {
                /* Find table - this one might not be defined */
                Table tblASI = (Table)this.Page.FindControl( "ID_TableASI" );
                // Page_Load adds this table only when the scan found at least one function, so
                // with none the handler returns without doing anything.
                if ( tblASI == null )
                {
                    return;
                }

                /* Scan hardware functions again */
                DtHwFuncDesc[] pfunc1 = new DtHwFuncDesc[maxEntries];
                // A fresh scan supplies the current channel type, which is compared with the
                // user's choice.
                DtGlobal.DtapiHwFuncScan( maxEntries, ref validEntries, pfunc1 );

                /* Update configuration of ASI ports (if there were changes) */
                for ( int j=0; j<validEntries && j<maxEntries; j++ )
                {
                    DtHwFuncDesc pHwFunc = pfunc1[j];

                    // Row 0 is the header, so function j is in row j+1. This holds only while the
                    // scan returns functions in the same order as the scan in Page_Load.
                    TableRow tblRow = tblASI.Rows[j+1];
                    // Cell 1 is the direction cell. Its first control is a DropDownList only for
                    // bidirectional functions, which is why the flag test comes before the cast.
                    TableCell tblCell = tblRow.Cells[1];

                    if ( ( pHwFunc.m_Flags & dt_cap_bidir ) != 0 )
                    {
                        /* Port direction is configurable */
                        DropDownList listASI = (DropDownList)tblCell.Controls[0];

                        // Other channel types got no preset selection in Page_Load and are left
                        // alone.
                        if ( pHwFunc.m_ChanType <= dt_chan_input )
                        {
                            /* The value was changed so perform configuration change */
                            if ( listASI.SelectedIndex != ( pHwFunc.m_ChanType - 1 ) ) 
                            {
                                /* Log into module */
                                dev.AttachToSlot( pHwFunc.m_DvcDesc.m_PciBusNumber, pHwFunc.m_DvcDesc.m_SlotNumber );

                                /* This is the channel we would like to attach to (there might be multiple ones) */
                                DTAPI_RESULT dwError = DTAPI_RESULT.DTAPI_OK;

                                // Example: a port now set to input (type 2) expects index 1. If
                                // the user picks Output, index 0 differs, so the port is attached,
                                // and 0 + 1 equals dt_chan_output, which selects the output
                                // branch.
                                if ( ( ( listASI.SelectedIndex + 1 ) == dt_chan_input ) )
                                {
                                    // Selecting Input writes ioconfig value 1.
                                    dwError = dev.SetIoConfig( pHwFunc.m_Port, dt_ioconfig_input );
                                    if ( dwError != DTAPI_RESULT.DTAPI_OK )
                                    {
                                        // A failed call only sets the message; the device is still
                                        // detached and the loop moves on to the next port.
                                        labelComment.Text = "Config change has failed!";
                                    }
                                }
                                else if ( ( ( listASI.SelectedIndex + 1 ) == dt_chan_output ) )
                                {
                                    dwError = dev.SetIoConfig( pHwFunc.m_Port, dt_ioconfig_output );
                                    if ( dwError != DTAPI_RESULT.DTAPI_OK )
                                    {
                                        labelComment.Text = "Config change has failed!";
                                    }
                                }

                                // Detaching after each change leaves dev free to attach to the
                                // next port's slot.
                                dev.Detach();
                            }
                        }
                    }
                }
            }
            catch ( Exception )
            {
                // Any exception drops the remaining ports. The device is detached here in case it
                // was attached.
                labelComment.Text = "Config change has failed!";
                dev.Detach();                
            }
        }
    
        /*
         * Prepare changes
         */
        protected void OnApplyChanges(Object sender, EventArgs e)
        {
            // Enumerates every adapter configuration, not only IP-enabled ones. The filters below
            // repeat the Page_Load query so that the n-th kept adapter is meant to land on table
            // row n.
            ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection mgmtCol = mgmtClass.GetInstances();

            // Check if the values were changed
            bool bChanged = false;

            // Row 0 is the header, so the first adapter's row is 1.
            int row = 1;
            // Page_Load lists each MAC address once, so a configuration that repeats one has no row.
            System.Collections.Generic.List<string> appliedMACAddresses = new System.Collections.Generic.List<string>();
            foreach (ManagementObject mgmtObj in mgmtCol)
            {
                // Adapters that are not IP-enabled were never listed and do not use up a row.
                if ((bool)mgmtObj["IPEnabled"])
                {
                    String[] addresses = (String[])mgmtObj["IPAddress"];
                    if (addresses != null)
                    {
                        if (!addresses[0].Equals("0.0.0.0"))
                        {
                            if (appliedMACAddresses.Contains((string)mgmtObj["MACAddress"]))
                            {
                                continue;
                            }
                            // The MAC is recorded before the attempt, so a second configuration
                            // with the same MAC is skipped even if this one fails.
                            appliedMACAddresses.Add((string)mgmtObj["MACAddress"]);
                             try
                            {
                                /* Prepare parameters that will be applied */
                                ManagementBaseObject mbIPparams = null;
                                ManagementBaseObject mbGateway = null;
                                ManagementBaseObject mbDNSparams = null;

                                // Fetches parameter objects for the three WMI methods that are
                                // called in turn below.
                                mbIPparams = mgmtObj.GetMethodParameters("EnableStatic");
                                mbGateway = mgmtObj.GetMethodParameters("SetGateways");
                                mbDNSparams = mgmtObj.GetMethodParameters("SetDNSServerSearchOrder");

                                // Overide default behaviour 
                                mbGateway["DefaultIPGateway"] = new string[] { "" };
                                // A single metric of 1 goes with the single gateway entry set
                                // below; the empty gateway placed above is replaced by the text
                                // box value.
                                mbGateway["GatewayCostMetric"] = new int[] { 1 };

                                /* Find table */
                                Table tbl = (Table)this.Page.FindControl( "ID_TableIP" );

                                // Takes this adapter's row from the table built by Page_Load.
                                TableRow tblRow = tbl.Rows[row];
                                // Cells 1 to 4 hold IP, subnet, gateway and DNS in the order
                                // Page_Load added them; cell 0 is the adapter name.
                                TableCell tblCell1 = tblRow.Cells[1];
                                TableCell tblCell2 = tblRow.Cells[2];
                                TableCell tblCell3 = tblRow.Cells[3];
                                TableCell tblCell4 = tblRow.Cells[4];

                                /* Get text boxes that identify new IP configuration */
                                TextBox txtBoxIP = (TextBox)tblCell1.Controls[0];
                                // Each cell's first control is the text box Page_Load placed
                                // there.
                                TextBox txtBoxSubnet = (TextBox)tblCell2.Controls[0];
                                TextBox txtBoxGW = (TextBox)tblCell3.Controls[0];
                                TextBox txtBoxDNS = (TextBox)tblCell4.Controls[0];

                                /* Apply these parameters to newly obtained values */
                                mbIPparams["IPAddress"] = new string[] { txtBoxIP.Text };
                                // Each value is sent as a one-element array, so the adapter ends
                                // up with exactly one address, mask, gateway and DNS server.
                                mbIPparams["SubnetMask"] = new string[] { txtBoxSubnet.Text };
                                mbGateway["DefaultIPGateway"] = new string[] { txtBoxGW.Text };
                                mbDNSparams["DNSServerSearchOrder"] = new string[] { txtBoxDNS.Text };

                                // Static address first, then gateway, then DNS. A return value
                                // above 1 (0 is done, 1 is done after a reboot) stops the calls and
                                // counts as a failure, like an exception.
                                ManagementBaseObject mbResult = mgmtObj.InvokeMethod("EnableStatic", mbIPparams, null);
                                // Example: EnableStatic returns 0 and SetGateways returns 2. The
                                // DNS call is skipped, and the check below sees 2 and throws.
                                if ((uint)mbResult["ReturnValue"] <= 1)
                                {
                                    mbResult = mgmtObj.InvokeMethod("SetGateways", mbGateway, null);
                                }
                                if ((uint)mbResult["ReturnValue"] <= 1)
                                {
                                    mbResult = mgmtObj.InvokeMethod("SetDNSServerSearchOrder", mbDNSparams, null);
                                }
                                // mbResult holds the result of whichever call ran last.
                                if ((uint)mbResult["ReturnValue"] > 1)
                                {
                                    throw new Exception("the adapter's configuration was refused (return value " + mbResult["ReturnValue"] + ")");
                                }

                                // Set flag to true so we will restart the system to apply changes
                                bChanged = true;
                            }
                            catch (Exception ex)
                            {
                                // The return stops the loop, so later adapters are not touched and
                                // the restart below is skipped, even if earlier adapters were
                                // already changed.
                                Console.WriteLine( "Unable to Set IP : " + ex.Message) ;
                                Label labelComment = new Label();
                                labelComment.Text = "Unable to Set IP : " + ex.Message;
                                this.Page.Form.Controls.Add(labelComment);
                                return;
                            }
                             
                            /* Row + 1 */
                            row++;
                        }
                    }
                }
            }

            // See if values were changed - if so restart the system
            if ( bChanged )
            {
                // Reached only when at least one adapter accepted all three calls and no adapter
                // failed.
                device_control dc = new device_control();
                dc.FirmwareRestart(null);
            }
        }

        /// <summary>
        /// Runs on every request, including the postback that raises a button's Command event. This
        /// rebuilds the tables the handlers look up by ID and row position.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Product name and logo come from Teltemex.ProductInfo.
            Teltemex.ProductInfo pInfo = new Teltemex.ProductInfo();
            LabelProductName.Text = pInfo.GetProductName();
            ImageLogo.ImageUrl = pInfo.GetLogoURL();

            // A two-row table holds the warning text and a blank spacer row.
            Table tableWarning = new Table();
            tableWarning.CellPadding = 5;
            tableWarning.BorderStyle = BorderStyle.None;
            tableWarning.CssClass = "TeltemexMainStats";

            TableCell warningCell = new TableCell();
            warningCell.CssClass = "TeltemexMainInfo";
            warningCell.Text = "Assure that the multiplexer is not in use at the moment - firmware restart will be performed to apply the changes!";

            TableRow warningRow1 = new TableRow();
            warningRow1.Cells.Add(warningCell);
            
            TableRow warningRow2 = new TableRow();
            TableCell emptyCell = new TableCell();
            emptyCell.Text = " ";
            warningRow2.Cells.Add(emptyCell);

            tableWarning.Rows.Add(warningRow1);
            tableWarning.Rows.Add(warningRow2);

            this.Page.Form.Controls.Add(tableWarning);
        
            // OnApplyChanges finds this table by ID; the header row added below is row 0.
            Table table = new Table();
            table.ID = "ID_TableIP";
            table.Attributes.Add("cellspacing", "5px");
            table.Attributes.Add("border", "1");
            table.CssClass = "TeltemexButton";
            table.Caption = "Network Settings Configuration";
            table.CaptionAlign = TableCaptionAlign.Left;

            TableRow tRow = new TableRow();
            tRow.CssClass = "TeltemexMainStats";
            TableCell tCell1 = new TableCell();
            tCell1.Text = "NIC ID";
            TableCell tCell2 = new TableCell();
            tCell2.Text = "IP Address";
            TableCell tCell3 = new TableCell();
            tCell3.Text = "Subnet";
            TableCell tCell4 = new TableCell();
            tCell4.Text = "Gateway";
            TableCell tCell5 = new TableCell();
            tCell5.Text = "DNS";

            tRow.Cells.Add(tCell1);
            tRow.Cells.Add(tCell2);
            tRow.Cells.Add(tCell3);
            tRow.Cells.Add(tCell4);
            tRow.Cells.Add(tCell5);

            table.Rows.Add(tRow);
            this.Page.Form.Controls.Add(table);

            ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementClass mgmtClassAdapter = new ManagementClass("Win32_NetworkAdapter");

            ManagementObjectCollection mgmtColNetworkAdapter = mgmtClassAdapter.GetInstances();
            ManagementObjectCollection mgmtCol = mgmtClass.GetInstances();

            // MAC addresses of adapters already listed
            string[] processedMACAddresses = new string[32];
            // Counts the listed adapters and is also the next free slot in processedMACAddresses.
            int txNum = 0;

            /* Find named network adapters */
            WqlObjectQuery orAdapterQuery = new WqlObjectQuery("SELECT * FROM Win32_NetworkAdapter WHERE NetConnectionID is not null");
            // Get() is called again for each configuration below, so this query runs once per
            // listed adapter.
            ManagementObjectSearcher orAdapterSearcher = new ManagementObjectSearcher(orAdapterQuery);

            /* Query IP enabled adapter configurations */
            WqlObjectQuery objectQuery = new WqlObjectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=true");
            ManagementObjectSearcher networkChecker = new ManagementObjectSearcher(objectQuery);
            // Each adapter has its own try, so an error shows its message and the loop goes on to
            // the next adapter.
            foreach (ManagementObject networkObject in networkChecker.Get())
            {
                try
                {
                    bool ipEnabled = (bool)networkObject["IPEnabled"];
                    if (ipEnabled)
                    {
                        /* Look at all adapters */
                        String[] networkAddresses = (String[])networkObject["IPAddress"];
                        if (networkAddresses != null)
                        {
                            // The same filter that OnApplyChanges applies, which keeps the row
                            // numbering in step.
                            if (!networkAddresses[0].Equals("0.0.0.0"))
                            {
                                /* Skip adapters that were already listed */
                                bool bProcessed = false;
                                // A linear search that stops at the first empty slot or the first
                                // MAC match.
                                for (int i = 0; i < txNum && !bProcessed; i++ )
                                {
                                    if (processedMACAddresses[i] == null)
                                    {
                                        break;
                                    }
                                    if (networkObject["MACAddress"].Equals(processedMACAddresses[i]))
                                    {
                                        bProcessed = true;
                                    }
                                }

                                if (bProcessed)
                                {
                                    continue;
                                }

                                /* Get MAC address and add to list */
                                processedMACAddresses[txNum] = (string)networkObject["MACAddress"];
                                // txNum is raised before the name is chosen, so the fallback label
                                // below counts from 1.
                                txNum++;

                                TextBox txBoxIP = new TextBox();
                                TextBox txBoxSubnet = new TextBox();
                                TextBox txBoxGW = new TextBox();
                                TextBox txBoxDNS = new TextBox();

                                TableRow table_row = new TableRow();
                                // The row goes into the table at once. The cells are then added as
                                // name, IP, subnet, gateway, DNS, the order OnApplyChanges reads.
                                table.Rows.Add(table_row);

                                TableCell tcellID = new TableCell();

                                TableCell tcellIP = new TableCell();
                                TableCell tcellSubnet = new TableCell();
                                TableCell tcellGW = new TableCell();
                                TableCell tcellDNS = new TableCell();

                                // Loop and see if this is real adapter
                                string strName = null;
                                foreach (ManagementObject networkObject2 in orAdapterSearcher.Get())
                                {
                                    try
                                    {
                                        // Matches the configuration to its named adapter by
                                        // InterfaceIndex. If reading or casting either value
                                        // throws, the catch compares MAC addresses instead.
                                        UInt32 index1 = (UInt32)networkObject["InterfaceIndex"];
                                        UInt32 index2 = (UInt32)networkObject2["InterfaceIndex"];
                                        if ( index2 != index1 )
                                        {
                                            continue;
                                        }

                                        strName = (string)networkObject2["NetConnectionID"];
                                        break;

                                    }
                                    catch (Exception )
                                    {
                                        // If the MAC comparison also throws, this candidate is
                                        // passed over and the search continues.
                                        try
                                        {
                                            string strmac1 = (string)networkObject["MACAddress"];
                                            string strmac2 = (string)networkObject2["MACAddress"];
                                            if ( !strmac2.Equals(strmac1) )
                                            {
                                                continue;
                                            }

                                            strName = (string)networkObject2["NetConnectionID"];
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }

                                if (strName == null)
                                {
                                    // Used when no named adapter matched. Example: the second
                                    // listed adapter with WMI Index 7 is shown as "NIC #2 7".
                                    tcellID.Text = "NIC #" + txNum.ToString() + " " + ((UInt32)networkObject["Index"]).ToString();
                                }
                                else
                                {
                                    tcellID.Text = strName;
                                }

                                tcellIP.Controls.Add(txBoxIP);

                                table_row.Cells.Add(tcellID);
                                table_row.Cells.Add(tcellIP);

                                String[] SubnetMask = (String[])networkObject["IPSubnet"];
                                String[] GateWayList = (String[])networkObject["DefaultIPGateway"];
                                String[] DNSServer = (String[])networkObject["DNSServerSearchOrder"];

                                // Always true here, since the address array was checked above.
                                if (networkAddresses != null)
                                {
                                    txBoxIP.Text = networkAddresses[0].ToString();
                                }
                                if (GateWayList != null)
                                {
                                    txBoxGW.Text = GateWayList[0];
                                }
                                else
                                {
                                    // A missing value shows as a single space; whatever text the
                                    // box holds is what OnApplyChanges sends.
                                    txBoxGW.Text = " ";
                                }

                                if (SubnetMask != null)
                                {
                                    // Only the first entry of each list is shown, matching the
                                    // single entry that OnApplyChanges writes.
                                    txBoxSubnet.Text = SubnetMask[0];
                                }
                                else
                                {
                                    txBoxSubnet.Text = " ";
                                }

                                if (DNSServer != null)
                                {
                                    txBoxDNS.Text = DNSServer[0];
                                }
                                else
                                {
                                    txBoxDNS.Text = " ";
                                }

                                tcellSubnet.Controls.Add(txBoxSubnet);
                                tcellGW.Controls.Add(txBoxGW);
                                tcellDNS.Controls.Add(txBoxDNS);

                                table_row.Cells.Add(tcellSubnet);
                                table_row.Cells.Add(tcellGW);
                                table_row.Cells.Add(tcellDNS);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message is appended to the form after the table.
                    Label labelRowError = new Label();
                    labelRowError.Text = ex.Message;
                    this.Page.Form.Controls.Add(labelRowError);
                }
            }

            // The button is re-created and wired on every request so that its Command event
            // reaches OnApplyChanges on postback.
            Button applyChanges = new Button();
            applyChanges.Text = "Apply IP Change";
            applyChanges.CommandName = "BtnApply";
            applyChanges.Command += new CommandEventHandler(this.OnApplyChanges);
            applyChanges.CssClass = "TeltemexButton";
            applyChanges.Height = new Unit(36, UnitType.Pixel);
            this.Page.Form.Controls.Add(applyChanges);

            /* Add empty space */
            Label labelEmptyBase = new Label();
            // A spacer between the IP section and the ASI section.
            labelEmptyBase.Text = "   ";
            labelEmptyBase.Height = new Unit(40, UnitType.Pixel);
            this.Page.Form.Controls.Add(labelEmptyBase);

            try
            {
                /* Add ASI table 
                 */
                Table tableASI = new Table();
                // OnApplyChangesASI finds this table by ID.
                tableASI.ID = "ID_TableASI";
                tableASI.Attributes.Add("cellspacing", "5px");
                tableASI.Attributes.Add("border", "1");
                tableASI.Attributes.Add("Width", "40%");
                tableASI.CssClass = "TeltemexButton";
                tableASI.Caption = "DVB-ASI Configuration";
                tableASI.CaptionAlign = TableCaptionAlign.Left;

                TableRow tRowASI = new TableRow();
                tRowASI.CssClass = "TeltemexMainStats";
                TableCell tCellASI1 = new TableCell();
                tCellASI1.Text = "ASI Slot";
                tCellASI1.Attributes.Add("Width", "60px");
                TableCell tCellASI2 = new TableCell();
                tCellASI2.Text = "Direction";

                tRowASI.Cells.Add(tCellASI1);
                tRowASI.Cells.Add(tCellASI2);
                tableASI.Rows.Add(tRowASI);

                /* Get number of devices in the system */
                DtHwFuncDesc[] pHwFunc = new DtHwFuncDesc[maxEntries];
                // Fills the shared validEntries field, which also decides whether the table is
                // shown.
                DtGlobal.DtapiHwFuncScan( maxEntries, ref validEntries, pHwFunc );

                for (int i = 0; i < validEntries && i < maxEntries; i++)
                {
                    DtHwFuncDesc hwFunc = pHwFunc[i];

                    TableRow tRowASIEntry = new TableRow();

                    TableCell tCellASIEntry1 = new TableCell();
                    // The slot label is the 1-based position in the scan results.
                    tCellASIEntry1.Text = "Slot # " + ( i + 1 ).ToString();
                    tCellASIEntry1.Attributes.Add("Width", "60px");

                    TableCell tCellASIEntry2 = new TableCell();

                    /* Add configuration option */
                    if ( ( hwFunc.m_Flags & dt_cap_bidir ) != 0 )
                    {
                        /* Configurable */
                        DropDownList listASI = new DropDownList();
                        tCellASIEntry2.Controls.Add(listASI);
                        // The item order must stay Output then Input, because selection indexes
                        // are ChanType minus one.
                        listASI.Items.Add("Output");
                        listASI.Items.Add("Input");

                        if ( hwFunc.m_ChanType <= dt_chan_input)
                        {
                            // Example: type 1 (output) selects index 0, "Output". Types above 2
                            // set no selection.
                            listASI.SelectedIndex = hwFunc.m_ChanType-1;
                        }
                    }
                    else
                    {
                        /* Not configurable at all */
                        Label labelASI = new Label();
                        tCellASIEntry2.Controls.Add(labelASI);
                        // Types other than input or output leave the label empty.
                        if (hwFunc.m_ChanType == dt_chan_input)
                        {
                            labelASI.Text = "Permanent Input";
                        }
                        else if (hwFunc.m_ChanType == dt_chan_output)
                        {
                            labelASI.Text = "Permanent Output";
                        }
                    }

                    // Cell 0 holds the label and cell 1 the direction, as OnApplyChangesASI
                    // expects.
                    tRowASIEntry.Controls.Add(tCellASIEntry1);
                    tRowASIEntry.Controls.Add(tCellASIEntry2);

                    /* Add entry to the list */
                    tableASI.Controls.Add(tRowASIEntry);
                }

                /* Add ASI table if there are any devices in the system */
                if (validEntries > 0)
                {
                    // The table and its button appear only when the scan found a function;
                    // otherwise OnApplyChangesASI finds no table.
                    this.Page.Form.Controls.Add(tableASI);

                    /* Add button to apply ASI changes */
                    Button applyASIChanges = new Button();
                    applyASIChanges.Text = "Apply ASI";
                    applyASIChanges.CommandName = "BtnApply";
                    // Shares the CommandName with the IP button, but is wired to its own handler.
                    applyASIChanges.Command += new CommandEventHandler(this.OnApplyChangesASI);
                    applyASIChanges.CssClass = "TeltemexBigButton";
                    applyASIChanges.Height = new Unit(36, UnitType.Pixel);
                    this.Page.Form.Controls.Add(applyASIChanges);
                }
            }
            catch ( Exception ASIException )
            {
                // A scan failure shows its message below the IP section, which is already on the
                // form.
                Label labelASIError = new Label();
                labelASIError.Text = ASIException.Message;
                this.Page.Form.Controls.Add(labelASIError);                
            }
        }

    }
}
