/*
 * Configures and monitors a multiplexer device over SNMP v1 from a web page. The device keeps its
 * input and output lists as XML strings. Handlers read that XML with a Get, change nodes from the
 * form fields and write it back with a Set, then reload the lists from the device. Outputs are
 * written back as one whole document, while inputs go through separate add, delete and
 * single-config nodes. Page_Load runs InitSnmp on every request to build m_SnmpClient from
 * ActSnmpIP and ActSnmpPort, then polls status and builds m_InterfaceList, which supplies the
 * types and interface names the dropdowns may offer. CompleteUpdate repopulates every control, the
 * timer tick re-polls status, and a devices XML file stores known devices with one marked active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using static Teltemex.TeltemexMuxerMib;
using SnmpSharpNet;
using Microsoft.Win32;

namespace Teltemex
{
    public partial class _Default : System.Web.UI.Page
    {

        /// <summary>
        /// Attribute names shared by the input &lt;config&gt; element and the &lt;output&gt;
        /// element exchanged with the device; every writer and reader below uses these same names,
        /// so lookups such as Attributes[m_PortAttr] find what was stored.
        /// </summary>
        private const string m_TypeAttr         = "type";
        private const string m_InterfaceAttr    = "interface";
        private const string m_EthAttr          = "eth";
        private const string m_PortAttr         = "port";
        private const string m_SiInAttr         = "si_in";
        private const string m_AsiSlotAttr      = "asi_slot";
        private const string m_TgtIpAttr        = "tgt_ip";
        private const string m_MCGroupAttr      = "multicastgroup";
        private const string m_ServiceNameAttr  = "servicename";
        private const string m_ProviderNameAttr = "providername";    
        /// <summary>
        /// Appended directly to Server.MapPath("~/"), which ends in a separator, so a file name
        /// appended after this folder name lands inside the folder, e.g. root + "si_config\\" +
        /// "a.xml".
        /// </summary>
        private const string m_SiXmlConfigDirName = "si_config\\"; //folder under web-root for storage of SI xml config files (notice trailing slash to avoid dependency on OS path format)
        /// <summary>
        /// Timeout in milliseconds and retry count handed to the SimpleSnmp constructor in
        /// InitSnmp; they bound how long each Get or Set waits on an unreachable device.
        /// </summary>
        private const int m_SnmpTimeout = 1000; //msec
        private const int m_SnmpRetry = 2;
        /// <summary>
        /// Created by InitSnmp, which must run before any other SNMP call in this class; if the
        /// port text does not parse, it keeps its previous value (null on a fresh page) and the
        /// first Get throws inside InitSnmp's handler.
        /// </summary>
        private SimpleSnmp m_SnmpClient;
        /// <summary>
        /// Built from the device after a successful connect; UpdateInterfacesList and
        /// CompleteUpdate walk its m_IntList array and treat the first null entry as the end of the
        /// list.
        /// </summary>
        private _InterfaceList m_InterfaceList;


        /// <summary>
        /// Returns the text after '#' only when the name splits into exactly two parts, e.g.
        /// "ASI#3" gives "3", while "eth0" or "a#b#c" give an empty string.
        /// </summary>
        private string GetAsiSlot(string interface_text)
        {
            string[] AsiSlot = interface_text.Split('#');
            if (AsiSlot.Length != 2) 
            {
                return "";
            }
            return AsiSlot[1];
        }

        /// <summary>
        /// Sends one Set of the start/stop node with the stop value; the button and label resets
        /// after the try run even when the Set throws or gets no response, leaving "Attempting to
        /// Stop..." or the exception text as status.
        /// </summary>
        protected void OnStop(object sender, EventArgs e)
        {
            try
            {
                SetStatus("Attempting to Stop...");
                // A single variable binding: the start/stop OID paired with the enum value as an
                // Integer32.
                Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeStartStop.OID), new Integer32((int)eStartStop.eStop)) };
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                // A null result means the device gave no response, so the status keeps the
                // "Attempting" text instead of reporting success.
                if (Result != null) SetStatus("Status: Operation Successful");
            }
            catch (Exception xException)
            {
                SetStatus("Error: Exception: " + xException.ToString());
            }
            UpdateButtons(false);
            ResetStatisticsLabels();
        }

        /// <summary>
        /// Start first pushes the main muxer settings through ApplyMuxConfig, because the device
        /// should run with the values currently on the form; a non-zero return aborts before the
        /// start command.
        /// </summary>
        protected void OnStart(object sender, EventArgs e)
        {
            try
            {
                SetStatus("Attempting to Start...");

                // Returning here inside the try also skips UpdateButtons, so the buttons keep
                // their current state when the settings could not be applied.
                if (ApplyMuxConfig() != 0)
                    return;

                Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeStartStop.OID), new Integer32((int)eStartStop.eStart)) };
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                if (Result != null) SetStatus("Status: Operation Successful");
            }
            catch (Exception xException)
            {
                SetStatus("Error: Exception: " + xException.ToString());
            }
            // Reached after a failed or throwing Set as well, so the buttons switch to the running
            // layout whenever the settings step passed.
            UpdateButtons(true);
        }

        /// <summary>
        /// true means running: only Stop is enabled and every editing button (clone, add, delete,
        /// apply for inputs and outputs) plus Start is disabled; false reverses each of them.
        /// </summary>
        protected void UpdateButtons(bool state)
        {
            StopButton.Enabled = state;
            StartButton.Enabled = !state;
            Clone.Enabled = !state;
            AddInput.Enabled = !state;
            Delete.Enabled = !state;
            ApplyInput.Enabled = !state;
            ButtonOutputClone.Enabled = !state;
            ButtonOutputAdd.Enabled = !state;
            ButtonOutputDelete.Enabled = !state;
            ApplyOutput.Enabled = !state;
        }

        /// <summary>
        /// Reloads the input XML from the device and fills the input form from the first child (the
        /// config element) of the input at the list box's selected position; it relies on list
        /// position matching child position in the device document.
        /// </summary>
        protected void UpdateInputInterfaceParameters()
        {
            try
            {
                XmlDocument Doc = new XmlDocument();
                if (GetInputInterfacesSnmp(ref Doc) != 0)
                    return;

                XmlElement Root = Doc.DocumentElement;
                // With no inputs on the device the else branch prepares defaults so a first input
                // can be added.
                if (Root.ChildNodes.Count > 0)
                {
                    // Item returns null for -1 or an index past the end, so the null check covers
                    // an empty selection.
                    XmlNode CurrentNode = Root.ChildNodes.Item(InputInterfacesList.SelectedIndex);
                    if (CurrentNode != null && CurrentNode.ChildNodes.Count > 0)
                    {
                        XmlNode ConfigNode = CurrentNode.ChildNodes[0];

                        // The interface dropdown is rebuilt for the stored type first, so the
                        // stored eth value can only be selected if the device offers it for that
                        // type.
                        UpdateInterfacesList("in", ConfigNode.Attributes[m_TypeAttr].Value, InterfaceText);

                        ListItem item_if = new ListItem(ConfigNode.Attributes[m_EthAttr].Value);
                        // ListItem equality compares both text and value, and both are the eth
                        // string here, so this checks whether the rebuilt dropdown holds that
                        // interface.
                        if (InterfaceText.Items.Contains(item_if))
                        {
                            InterfaceText.SelectedValue = item_if.Value;
                            LabelApplyStatus.ForeColor = System.Drawing.Color.FromArgb(0, 0, 102);
                            LabelApplyStatus.Text = "OK";
                        }
                        else
                        {
                            LabelApplyStatus.Text = "There is no such interface";
                            LabelApplyStatus.ForeColor = System.Drawing.Color.Red;
                        }
                        Port.Text = ConfigNode.Attributes[m_PortAttr].Value;
                        // FindByText confirms the stored type is one the device's interface list
                        // offers; if not, the type dropdown is disabled and the apply label
                        // reports it.
                        if (InputType.Items.FindByText(ConfigNode.Attributes[m_TypeAttr].Value) != null)
                        {
                            InputType.Enabled = true;
                            InputType.SelectedValue = ConfigNode.Attributes[m_TypeAttr].Value;
                        }
                        else
                        {
                            InputType.Enabled = false;
                            LabelApplyStatus.Text = "No such type of interface";
                        }

                        // Text of a DropDownList is its selected value, so this follows the type
                        // just selected above.
                        if (InputType.Text == "DVB-ASI")
                        {
                            MulticastGroup.Text = "";
                            MulticastGroup.Enabled = false;
                        }
                        else if (InputType.Text == "IP")
                        {
                            MulticastGroup.Enabled = true;
                            MulticastGroup.Text = ConfigNode.Attributes[m_TgtIpAttr].Value;
                        }

                        // GetConfigXml writes si_in as bool.ToString(), i.e. "True" or "False", so
                        // only that exact casing checks the box; a missing attribute leaves it
                        // unchecked.
                        if (ConfigNode.Attributes[m_SiInAttr] != null)
                            CheckBoxSI_Source.Checked = (ConfigNode.Attributes[m_SiInAttr].Value == "True");
                        else
                            CheckBoxSI_Source.Checked = false;
                    }
                }
                else
                {
                    // No inputs yet: the first type is preselected with port 1000 and its
                    // interfaces are listed, giving the add form usable starting values.
                    if (InputType.Items.Count > 0) //preselect and update the first item in the InputType list
                    {
                        InputType.SelectedIndex = 0;
                        Port.Text = "1000"; //default
                        UpdateInterfacesList("in", InputType.SelectedItem.Text, InterfaceText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing attribute land in the apply label, not in the main
                // status.
                LabelApplyStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// A new input selection refreshes both the editable parameters and the per-input
        /// statistics labels.
        /// </summary>
        protected void OnSelectedInputChange(object sender, EventArgs e)
        {
            UpdateInputInterfaceParameters();
            UpdateInterfaceStatistics();
        }

        /// <summary>
        /// The interface dropdown and enabled fields are reset for the current output type first,
        /// then the selected node is loaded; the bounds check skips loading when nothing valid is
        /// selected.
        /// </summary>
        protected void OnSelectedOutputChange(object sender, EventArgs e)
        {
            OnOutputTypeChanged(sender,e);
            XmlDocument Doc = new XmlDocument();
            if (GetOutputInterfacesSnmp(ref Doc) != 0)
                return;
            int SelectedIndex = OutputsList.SelectedIndex;
            if (SelectedIndex >= 0 && SelectedIndex < Doc.DocumentElement.ChildNodes.Count)
            {
                UpdateOutputInterfaceParameters(Doc.DocumentElement.ChildNodes.Item(SelectedIndex));
            }
        }

        /// <summary>
        /// Colour is picked by keyword search: any of the listed substrings makes the text red,
        /// anything else green, e.g. "Status: Error: Communication Failed!" is red and "Status:
        /// Running" is green; text such as "Failed to get actual input configuration..." has none
        /// of the keywords and shows green.
        /// </summary>
        public void SetStatus(string text)
        {
            LabelStatus.Text = text;
            if ( text.Contains("Error") || text.Contains("error")||
                 text.Contains("can't")||text.Contains("can not")||
                 text.Contains("Can't")||text.Contains("Can not"))
                LabelStatus.ForeColor = System.Drawing.Color.Red;
            else
                LabelStatus.ForeColor = System.Drawing.Color.Green;
        }

        /// <summary>
        /// Reads the whole output document, appends a new &lt;output&gt; element built from the
        /// form, writes the whole document back, then rebuilds the list and selects the new last
        /// entry.
        /// </summary>
        protected void OnOutputAdd(object sender, EventArgs e)
        {
            try
            {
                XmlDocument Doc = new XmlDocument();
                if (GetOutputInterfacesSnmp(ref Doc) != 0)
                    return;

                // The element and its attributes are created by Doc itself, so they can be
                // appended to Doc without importing.
                XmlNode NewNode = Doc.CreateElement("output");

                XmlNode TypeNode = Doc.CreateNode(XmlNodeType.Attribute, m_TypeAttr, "");
                TypeNode.Value = OutType.Text;
                NewNode.Attributes.SetNamedItem(TypeNode);

                XmlNode IfaceNode = Doc.CreateNode(XmlNodeType.Attribute, m_InterfaceAttr, "");
                IfaceNode.Value = OutInterfaceText.Text;
                NewNode.Attributes.SetNamedItem(IfaceNode);

                XmlNode IpNode = Doc.CreateNode(XmlNodeType.Attribute, m_MCGroupAttr, "");
                IpNode.Value = OutputDestIP.Text;
                NewNode.Attributes.SetNamedItem(IpNode);

                XmlNode PortNode = Doc.CreateNode(XmlNodeType.Attribute, m_PortAttr, "");
                PortNode.Value = OutputPortText.Text;
                NewNode.Attributes.SetNamedItem(PortNode);

                // The slot comes from the interface name, e.g. "ASI#2" gives "2" and an IP
                // interface name without '#' gives an empty slot.
                XmlNode SlotNode = Doc.CreateNode(XmlNodeType.Attribute, m_AsiSlotAttr, "");
                SlotNode.Value = GetAsiSlot(OutInterfaceText.Text);
                NewNode.Attributes.SetNamedItem(SlotNode);

                Doc.DocumentElement.AppendChild(NewNode);

                // The return code is not checked; UpdateOutputList re-reads from the device, so
                // the list shows whatever the device actually holds.
                SetOutputInterfacesSnmp(Doc);
                UpdateOutputList();

                // Selecting the last child position assumes the list box has one row per child of
                // the document.
                OutputsList.SelectedIndex = Doc.DocumentElement.ChildNodes.Count - 1;
                UpdateOutputInterfaceParameters(Doc.DocumentElement.ChildNodes.Item(OutputsList.SelectedIndex));
            }
            catch (Exception ex)
            {
                SetStatus(ex.Message);
            }
        }

        /// <summary>
        /// Copies the selected output node, shifts its port by 100 (5000 becomes 5100) so the copy
        /// uses a different port, appends it and writes the whole document back.
        /// </summary>
        protected void OnOutputClone(object sender, EventArgs e)
        {
            if (OutputsList.Items.Count == 0) return;
            XmlDocument Doc = new XmlDocument();
            if (GetOutputInterfacesSnmp(ref Doc) != 0)
                return;

            // XmlNode.Clone makes a deep copy that still belongs to Doc, so AppendChild needs no
            // ImportNode.
            XmlNode NewNode = Doc.DocumentElement.ChildNodes.Item(OutputsList.SelectedIndex).Clone();
            int port;
            // A DVB-ASI output has no port: its clone keeps the empty one.
            if (int.TryParse(NewNode.Attributes[m_PortAttr].Value, out port))
            {
                port += 100;
                NewNode.Attributes[m_PortAttr].Value = port.ToString();
            }
            Doc.DocumentElement.AppendChild(NewNode);

            SetOutputInterfacesSnmp(Doc);
            UpdateOutputList();

            OutputsList.SelectedIndex = Doc.DocumentElement.ChildNodes.Count - 1;
            UpdateOutputInterfaceParameters(Doc.DocumentElement.ChildNodes.Item(OutputsList.SelectedIndex));
        }

        /// <summary>
        /// Removes the child at the selected position and writes the document back; the range check
        /// returns early for no selection or a stale index.
        /// </summary>
        protected void OnOutputDelete(object sender, EventArgs e)
        {
            XmlDocument Doc = new XmlDocument();
            if (GetOutputInterfacesSnmp(ref Doc) != 0)
                return;

            if (OutputsList.SelectedIndex < 0 || OutputsList.SelectedIndex >= Doc.DocumentElement.ChildNodes.Count)
                return;
            XmlNode NodeToDelete;
            NodeToDelete = Doc.DocumentElement.ChildNodes.Item(OutputsList.SelectedIndex);
            if (NodeToDelete != null)
            {
                Doc.DocumentElement.RemoveChild(NodeToDelete);
                SetOutputInterfacesSnmp(Doc);
                UpdateOutputList();
            }
        }

        /// <summary>
        /// Builds a detached &lt;config&gt; element owned by _doc from the input form; the caller
        /// must append it or replace an existing one, and any exception returns null.
        /// </summary>
        protected XmlNode GetConfigXml(ref XmlDocument _doc)
        {
            try
            {
                XmlNode config_node = _doc.CreateElement("config");

                XmlNode type_node = _doc.CreateNode(XmlNodeType.Attribute, m_TypeAttr, "");
                type_node.Value = InputType.Text;
                config_node.Attributes.SetNamedItem(type_node);

                XmlNode iface_node = _doc.CreateNode(XmlNodeType.Attribute, m_EthAttr, "");
                iface_node.Value = InterfaceText.Text;
                config_node.Attributes.SetNamedItem(iface_node);

                XmlNode tgt_ip_node = _doc.CreateNode(XmlNodeType.Attribute, m_TgtIpAttr, "");
                tgt_ip_node.Value = MulticastGroup.Text;
                config_node.Attributes.SetNamedItem(tgt_ip_node);

                XmlNode tgt_port_node = _doc.CreateNode(XmlNodeType.Attribute, m_PortAttr, "");
                tgt_port_node.Value = Port.Text;
                config_node.Attributes.SetNamedItem(tgt_port_node);

                XmlNode si_in_node = _doc.CreateNode(XmlNodeType.Attribute, m_SiInAttr, "");
                si_in_node.Value = CheckBoxSI_Source.Checked.ToString();
                config_node.Attributes.SetNamedItem(si_in_node);

                // Service and provider names are always written empty from this form.
                XmlNode service_name_node = _doc.CreateNode(XmlNodeType.Attribute, m_ServiceNameAttr, "");
                service_name_node.Value = "";
                config_node.Attributes.SetNamedItem(service_name_node);
                XmlNode provider_name_node = _doc.CreateNode(XmlNodeType.Attribute, m_ProviderNameAttr, "");
                provider_name_node.Value = "";
                config_node.Attributes.SetNamedItem(provider_name_node);

                // The slot attribute is always present; it keeps the default empty value unless
                // the input is DVB-ASI with a '#' in its interface name.
                XmlNode asi_slot_node = _doc.CreateNode(XmlNodeType.Attribute, m_AsiSlotAttr, "");
                if (InputType.Text.Equals("DVB-ASI") && InterfaceText.Text.Contains('#'))
                {
                    // Takes everything after the first '#', e.g. "ASI#1" gives "1" and "a#b#c"
                    // gives "b#c", where GetAsiSlot would give an empty string.
                    asi_slot_node.Value = InterfaceText.Text.Substring(InterfaceText.Text.IndexOf('#') + 1);
                }
                config_node.Attributes.SetNamedItem(asi_slot_node);
                
                return config_node;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps a fresh config in an &lt;input&gt; root, serializes it and sends the string to the
        /// input-add node; UpdateInterfaces runs afterward whether or not the Set succeeded.
        /// </summary>
        protected void OnAddInput(object sender, EventArgs e)
        {
            try
            {
                XmlDocument Doc = new XmlDocument();
                // The root must exist in Doc before GetConfigXml so the config node is created by
                // the same document it is appended to.
                XmlNode NewNode = Doc.CreateElement("input");
                Doc.AppendChild(NewNode);

                XmlNode config_node = GetConfigXml(ref Doc);
                if (config_node == null)
                {
                    SetStatus("Error adding input");
                    return;
                }

                NewNode.AppendChild(config_node);

                StringWriter sw = new StringWriter();
                Doc.Save(sw);

                Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeInputAdd.OID), new OctetString(sw.ToString())) };
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                if (Result != null) SetStatus("Status: Operation Successful");
            }
            catch (Exception ex)
            {
                SetStatus(ex.Message);
            }
            UpdateInterfaces();
        }

        /// <summary>
        /// Copies the config of the selected input, shifts its port by 100, wraps it in a new
        /// &lt;input&gt; document and sends it to the input-add node, so the device receives the
        /// same shape OnAddInput sends.
        /// </summary>
        protected void OnCloneInput(object sender, EventArgs e)
        {
            if (InputInterfacesList.Items.Count == 0) return;
            XmlDocument Doc = new XmlDocument();
            if (GetInputInterfacesSnmp(ref Doc) != 0)
                return;
            XmlElement Root = Doc.DocumentElement;

            XmlNode NewNode = Root.ChildNodes.Item(InputInterfacesList.SelectedIndex).ChildNodes[0].Clone();

            //-- modify port
            int port = int.Parse(NewNode.Attributes[m_PortAttr].Value);
            // e.g. a stored port "1000" is sent as "1100".
            port += 100;
            NewNode.Attributes[m_PortAttr].Value = port.ToString();

            XmlDocument NewDoc = new XmlDocument();
            XmlNode RootNode = NewDoc.CreateElement("input");
            NewDoc.AppendChild(RootNode);
            // NewNode belongs to the device document, so it is imported (deep) into NewDoc before
            // appending; appending a node from another document throws.
            RootNode.AppendChild(NewDoc.ImportNode(NewNode, true));
            StringWriter sw = new StringWriter();
            NewDoc.Save(sw);
            Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeInputAdd.OID), new OctetString(sw.ToString())) };
            Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
            if (Result != null) SetStatus("Status: Operation Successful");
            UpdateInterfaces();
        }

        /// <summary>
        /// The delete node takes the zero-based list position, whereas the single-input config and
        /// statistics nodes used elsewhere take position + 1.
        /// </summary>
        protected void OnDeleteInput(object sender, EventArgs e)
        {
            try
            {
                Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeInputDelete.OID), new Integer32(InputInterfacesList.SelectedIndex)) };
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                if (Result != null)
                {
                    SetStatus("Status: Operation Successful");
                    UpdateInterfaces();
                }
            }
            catch (Exception ex)
            {
                // Errors here go to the last-error label rather than the main status.
                LabelLastError.Text = ex.Message;
            }
        }

        /// <summary>
        /// Return codes: 0 means _doc was loaded, 1 means no response, 2 means an exception (its
        /// message is put in the status); callers only test for non-zero.
        /// </summary>
        protected int GetInputInterfacesSnmp(ref XmlDocument _doc)
        {
            try
            {
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] { mibNodeXmlConfigInput.OID });
                if (Result != null)
                {
                    // The value is read back under the same OID string that was requested.
                    AsnType szResult = Result[new Oid(mibNodeXmlConfigInput.OID)];

                    // LoadXml replaces the document's content; a string that is not XML throws and
                    // the method returns 2.
                    _doc.LoadXml(szResult.ToString());
                    return 0;
                }
            }
            catch (Exception sx)
            {
                SetStatus(sx.Message);
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Same contract and return codes as GetInputInterfacesSnmp, for the output list node.
        /// </summary>
        protected int GetOutputInterfacesSnmp(ref XmlDocument _doc)
        {
            try
            {
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] { mibNodeXmlConfigOutput.OID });
                if (Result != null)
                {
                    AsnType szResult = Result[new Oid(mibNodeXmlConfigOutput.OID)];
                    _doc.LoadXml(szResult.ToString());
                    return 0;
                }
            }
            catch (Exception sx)
            {
                SetStatus(sx.Message);
                return 2;
            }
            return 1;
        }
    
        /// <summary>
        /// Serializes the whole document and writes it back to the output list node in one Set;
        /// returns 0 on a response, 1 on no response, 2 on an exception.
        /// </summary>
        protected int SetOutputInterfacesSnmp(XmlDocument _doc)
        {
            try
            {
                StringWriter sw = new StringWriter();
                _doc.Save(sw);
                Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeXmlConfigOutput.OID), new OctetString(sw.ToString())) };
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                if (Result != null)
                {
                    SetStatus("Status: Operation Successful");
                    return 0;
                }
            }
            catch (Exception sx ) 
            {
                SetStatus(sx.Message);
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Rebuilds the input list box from the device XML, keeps the previous selection when it
        /// still exists and then refreshes the parameter form; on a failed read the list is emptied
        /// and the form is left as is.
        /// </summary>
        protected void UpdateInterfaces()
        {
            try
            {
                XmlDocument Doc = new XmlDocument();
                if ( GetInputInterfacesSnmp(ref Doc)!= 0)
                {
                    InputInterfacesList.Items.Clear();
                    return;
                }

                XmlElement Root = Doc.DocumentElement;

                int selected_index = InputInterfacesList.SelectedIndex;
                // No previous selection is treated as the first row.
                if (selected_index == -1) selected_index = 0;


                InputInterfacesList.Items.Clear();

                for (int i = 0; i < Root.ChildNodes.Count; i++)
                {
                    XmlNode CurrentNode = Root.ChildNodes[i];
                    // Only <input> elements with at least one child get a row; ChildNodes[0]
                    // yields null for an element without children.
                    if (CurrentNode.Name == "input" && CurrentNode.ChildNodes[0] != null)
                    {
                        XmlNode ConfigNode = CurrentNode.ChildNodes[0];

                        ListItem item = new ListItem();
                        // Label example: the third child of type IP with tgt_ip G and port 1000
                        // becomes "#3. IP - G:1000"; an empty tgt_ip shows the eth value instead,
                        // and DVB-ASI with slot 2 becomes "#3. DVB-ASI - slot # 2".
                        item.Text = "#" + (i + 1).ToString() + ". " + ConfigNode.Attributes[m_TypeAttr].Value;
                        if (ConfigNode.Attributes[m_TypeAttr].Value.Equals("IP"))
                        {
                            if (ConfigNode.Attributes[m_TgtIpAttr].Value.ToString().Equals(""))
                                item.Text += " - " + ConfigNode.Attributes[m_EthAttr].Value + ":" +
                                ConfigNode.Attributes[m_PortAttr].Value;
                            else
                                item.Text += " - " + ConfigNode.Attributes[m_TgtIpAttr].Value + ":" +
                                ConfigNode.Attributes[m_PortAttr].Value;
                        }
                        else if (ConfigNode.Attributes[m_TypeAttr].Value.Equals("DVB-ASI"))
                        {
                            item.Text += " - slot # " + ConfigNode.Attributes[m_AsiSlotAttr].Value;
                        }
                        // The value keeps the zero-based child position while the label counts
                        // from 1.
                        item.Value = i.ToString();
                        InputInterfacesList.Items.Add(item);
                    }
                }

                // e.g. with row 3 of 4 selected and one input deleted, 3 rows remain and index 3
                // is out of range, so index 2 (the new last row) is selected; an empty list gives
                // -1, clearing the selection.
                if (selected_index < InputInterfacesList.Items.Count)
                    InputInterfacesList.SelectedIndex = selected_index;
                else
                    InputInterfacesList.SelectedIndex = InputInterfacesList.Items.Count-1;
            }
            catch (Exception ex)
            {
                SetStatus("Updating Input Interfaces failed");
            }

            // Runs after a caught exception too, so the form is refreshed even if the list rebuild
            // failed midway.
            UpdateInputInterfaceParameters();
        }

        /// <summary>
        /// Fills the output form from the given node; a null node means no valid selection, so only
        /// the interface list for the current type is refreshed. Exceptions are swallowed, which
        /// can leave the form partly filled.
        /// </summary>
        protected void UpdateOutputInterfaceParameters(XmlNode CurrentNode)
        {
            try
            {
                if (CurrentNode != null) //validate index will do nothing if not come into condition
                {

                    // The interface dropdown is rebuilt for the node's type before the stored
                    // interface is looked up in it.
                    UpdateInterfacesList("out", CurrentNode.Attributes[m_TypeAttr].Value, OutInterfaceText);

                    ListItem item_if = new ListItem(CurrentNode.Attributes[m_InterfaceAttr].Value);
                    if (OutInterfaceText.Items.Contains(item_if)) 
                    {
                        OutInterfaceText.SelectedValue = item_if.Value;
                    }

                    OutputPortText.Text = CurrentNode.Attributes[m_PortAttr].Value;
                    // Setting SelectedValue to a type the dropdown lacks throws, ending the fill
                    // at this point.
                    OutType.SelectedValue = CurrentNode.Attributes[m_TypeAttr].Value;

                    if (OutType.Text == "DVB-ASI")
                    {
                        OutputDestIP.Text = "";
                        OutputDestIP.Enabled = false;
                    }
                    else if (OutType.Text == "IP")
                    {
                        OutputDestIP.Enabled = true;
                        OutputDestIP.Text = CurrentNode.Attributes[m_MCGroupAttr].Value;
                    }


                }
                else
                {
                    UpdateInterfacesList("out", OutType.Text, OutInterfaceText);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves the selection, clears the list and rebuilds it from the device's output XML in the
        /// same way UpdateInterfaces does for inputs, then loads the selected node into the form; a
        /// failed read leaves the list empty.
        /// </summary>
        protected void UpdateOutputList()
        {
            int selected_index = OutputsList.SelectedIndex;
            if (selected_index == -1) selected_index = 0;

            OutputsList.Items.Clear();

            XmlDocument Doc = new XmlDocument();
            if (GetOutputInterfacesSnmp(ref Doc) != 0)
                return;
            XmlElement Root = Doc.DocumentElement;

            for (int i = 0; i < Root.ChildNodes.Count; i++)
            {
                XmlNode CurrentNode = Root.ChildNodes[i];
                if (CurrentNode.Name == "output")
                {
                    ListItem item = new ListItem();
                    // Label examples: "#2. IP - G:5000" for an IP output and "#2. DVB-ASI - Slot
                    // 1" for an ASI one; an output of any other type gets a row with empty text.
                    if (CurrentNode.Attributes[m_TypeAttr].Value.Equals("IP"))
                    {
                        item.Text = "#" + (i+1).ToString() + ". " + 
                                    CurrentNode.Attributes[m_TypeAttr].Value +
                                    " - " +
                                    CurrentNode.Attributes[m_MCGroupAttr].Value.ToString() + ":" +
                                    CurrentNode.Attributes[m_PortAttr].Value.ToString();
                    }
                    else if (CurrentNode.Attributes[m_TypeAttr].Value.Equals("DVB-ASI"))
                    {
                        item.Text = "#" + (i+1).ToString() + ". " + 
                                    CurrentNode.Attributes[m_TypeAttr].Value +
                                    " - Slot " +
                                    CurrentNode.Attributes[m_AsiSlotAttr].Value.ToString();
                    }
                    item.Value = i.ToString();
                    OutputsList.Items.Add(item);
                }
            }
            if (selected_index < OutputsList.Items.Count)
                OutputsList.SelectedIndex = selected_index;
            else
                OutputsList.SelectedIndex = OutputsList.Items.Count-1;

            // An empty list leaves SelectedIndex at -1, Item(-1) returns null, and the form then
            // only refreshes the interface dropdown.
            UpdateOutputInterfaceParameters(Root.ChildNodes.Item(OutputsList.SelectedIndex));
        }

        /// <summary>
        /// When a non-ASI interface is chosen, its name is copied into the destination field as the
        /// starting value.
        /// </summary>
        protected void OnOutputInterfaceChanged(object sender, EventArgs e)
        {
            if (!OutInterfaceText.Text.Contains("ASI"))
            {
                OutputDestIP.Text = OutInterfaceText.Text;
            }
        }

        /// <summary>
        /// Refills the interface dropdown for the chosen output type; for DVB-ASI the port and
        /// destination are cleared and disabled, so an ASI output is stored with both empty.
        /// </summary>
        protected void OnOutputTypeChanged(object sender, EventArgs e)
        {
            UpdateInterfacesList("out", OutType.Text, OutInterfaceText);

            if (OutType.Text == "DVB-ASI")
            {
                OutputPortText.Text = "";
                OutputDestIP.Text = "";
                OutputPortText.Enabled = false;
                OutputDestIP.Enabled = false;
            }
            else if (OutType.Text == "IP")
            {
                OutputPortText.Enabled = true;
                OutputDestIP.Enabled = true;
            }
        }

        /// <summary>
        /// Refills the input interface dropdown for the chosen type and enables the group and port
        /// fields only for IP; unlike the output handler, values are not cleared for DVB-ASI.
        /// </summary>
        protected void OnInputTypeChanged(object sender, EventArgs e)
        {
            UpdateInterfacesList("in", InputType.Text, InterfaceText);
            if (InputType.Text == "DVB-ASI")
            {
                MulticastGroup.Enabled = false;
                Port.Enabled = false;
            }
            else if (InputType.Text == "IP")
            {
                MulticastGroup.Enabled = true;
                Port.Enabled = true;
            }
        }

        /// <summary>
        /// Lists each interface whose direction contains the requested one, so "in" matches "in"
        /// and "inout" and "out" matches "out" and "inout"; the type must match exactly and the
        /// scan stops at the first null entry.
        /// </summary>
        protected void UpdateInterfacesList(string direction, string Type, DropDownList list)
        {
            list.Items.Clear();
            if (m_InterfaceList != null && m_InterfaceList.m_IntList != null)
            {
                for (int i = 0; i < m_InterfaceList.m_IntList.Length; i++)
                {
                    if (m_InterfaceList.m_IntList[i] == null) break;
                    if (m_InterfaceList.m_IntList[i].m_Direction.Contains(direction) && m_InterfaceList.m_IntList[i].m_Type.Equals(Type))
                    {
                        ListItem item = new ListItem(m_InterfaceList.m_IntList[i].m_Interface);
                        list.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reads all main settings in one Get. Bitrate is always overwritten, while TS id, network
        /// id and original network id are filled only while their field still shows "-1", so values
        /// typed by the user survive a refresh; any error, including a null result, is swallowed.
        /// </summary>
        protected void UpdateMuxerConfig()
        {
            try
            {
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[]{mibNodeOutBitrate.OID, 
                                                                                                  mibNodeTsId.OID, 
                                                                                                  mibNodeNwId.OID, 
                                                                                                  mibNodeAutostart.OID,
                                                                                                  mibNodeSiXmlFilepath.OID,
                                                                                                  mibNodeOrgNwId.OID,
                                                                                                  mibNodeVerbLevel.OID});
                AsnType SnmpValue = Result[new Oid(mibNodeOutBitrate.OID)];

                if (SnmpValue != null)
                {
                    OutBitrateText.Text = SnmpValue.ToString();
                }

                SnmpValue = Result[new Oid(mibNodeTsId.OID)];
                if (SnmpValue != null)
                {
                    if (TS_IdText.Text == "-1")
                    {
                        TS_IdText.Text = SnmpValue.ToString();
                    }
                }

                SnmpValue = Result[new Oid(mibNodeNwId.OID)];
                if (SnmpValue != null)
                {
                    if (NW_IdText.Text == "-1")
                    {
                        NW_IdText.Text = SnmpValue.ToString();
                    }
                }

                SnmpValue = Result[new Oid(mibNodeAutostart.OID)];
                if (SnmpValue != null)
                {
                    try
                    {
                        // The device value is used directly as the dropdown index through
                        // Integer32's conversion to int; an index outside the list throws and is
                        // ignored.
                        AutoStartDropdown.SelectedIndex = (Integer32)SnmpValue;
                    }
                    catch (Exception ex)
                    {
                    }
                }

                SnmpValue = Result[new Oid(mibNodeOrgNwId.OID)];
                if (SnmpValue != null)
                {
                    if (NWOrg_IdText.Text == "-1")
                    {
                        NWOrg_IdText.Text = SnmpValue.ToString();
                    }
                }

                SnmpValue = Result[new Oid(mibNodeSiXmlFilepath.OID)];
                if (SnmpValue != null)
                {
                    try
                    {
                        Console.WriteLine(SnmpValue.ToString());
                        // The device holds a full path; only the part after the last '\\' is
                        // selected, e.g. "...\\si_config\\a.xml" selects "a.xml", and a name
                        // missing from the dropdown throws and is logged.
                        String[] words = ((OctetString)SnmpValue).ToString().Split('\\');
                        SiXmlDropdown.SelectedValue = words[words.Length - 1];
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }

                SnmpValue = Result[new Oid(mibNodeVerbLevel.OID)];
                if (SnmpValue != null)
                {
                    try
                    {
                        LogVerbostityDropdown.SelectedValue = SnmpValue.ToString();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends every main setting in one Set. Returns 0 on success, 2 when the device gave no
        /// response and 3 on an exception while building or sending the values; OnStart aborts on
        /// any non-zero value.
        /// </summary>
        protected int ApplyMuxConfig()
        {
            try
            {
                //Determine XML Filename
                string xml_filename = "";
                // A missing selection or "none" leaves the path empty, and the empty string is
                // what the device receives.
                try
                {
                    if (!SiXmlDropdown.SelectedItem.Text.Equals("none"))
                    {
                        // e.g. selecting "a.xml" sends the full server path of the web root
                        // followed by "si_config\\a.xml".
                        xml_filename = Server.MapPath("~/") + m_SiXmlConfigDirName + SiXmlDropdown.SelectedItem.Text;
                    }
                }
                catch (Exception) 
                {
                }

                //Set device config
                Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeOutBitrate.OID), new Integer32(OutBitrateText.Text)),
                                               new Vb(new Oid(mibNodeTsId.OID), new Integer32(TS_IdText.Text)),
                                               new Vb(new Oid(mibNodeNwId.OID), new Integer32(NW_IdText.Text)),
                                               new Vb(new Oid(mibNodeAutostart.OID), new Integer32(AutoStartDropdown.SelectedIndex)),
                                               new Vb(new Oid(mibNodeOrgNwId.OID), new Integer32(NWOrg_IdText.Text)),
                                               new Vb(new Oid(mibNodeSiXmlFilepath.OID), new OctetString(xml_filename)),
                                               new Vb(new Oid(mibNodeVerbLevel.OID), new Integer32(LogVerbostityDropdown.SelectedValue))
                                             };

                Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                
                if (Result == null)
                {
                    SetStatus("Status: Error: Failed to execute Set command!");
                    return 2;
                }
            }
            catch (Exception ex)
            {
                SetStatus("Status: Error: Failed to execute Set command!");
                return 3;
            }

            return 0;
        }

        protected void OnApplyMuxerConfig(object sender, EventArgs e)
        {
            // The return code is dropped; ApplyMuxConfig has already set an error status on
            // failure.
            ApplyMuxConfig();
        }

        /// <summary>
        /// Overwrites the selected output's attributes with the form values and writes the whole
        /// document back; a child that is not &lt;output&gt; is left alone, and the list is
        /// reloaded in either case.
        /// </summary>
        protected void OnApplyOutput(object sender, EventArgs e)
        {
            XmlDocument Doc = new XmlDocument();
            if (GetOutputInterfacesSnmp(ref Doc) != 0)
                return;

            if ((OutputsList.Items.Count == 0) || (OutputsList.SelectedIndex == -1)) return;

            // The node is expected to carry all five attributes written by OnOutputAdd, since each
            // is assigned through the indexer below.
            XmlNode NewNode = Doc.DocumentElement.ChildNodes[OutputsList.SelectedIndex];
            if (NewNode.Name == "output")
            {
                NewNode.Attributes[m_PortAttr].Value = OutputPortText.Text;
                // The slot is recomputed from the interface name so it stays consistent with the
                // interface written on the next line.
                NewNode.Attributes[m_AsiSlotAttr].Value = GetAsiSlot(OutInterfaceText.Text);
                NewNode.Attributes[m_InterfaceAttr].Value = OutInterfaceText.Text;
                NewNode.Attributes[m_MCGroupAttr].Value = OutputDestIP.Text;
                NewNode.Attributes[m_TypeAttr].Value = OutType.SelectedValue;

                SetOutputInterfacesSnmp(Doc);
            }
            UpdateOutputList();
        }

        /// <summary>
        /// Accepts only names ending in ".xml" (case ignored by lowering), parses the content
        /// before saving so a non-XML upload throws before SaveAs, then stores the file under
        /// si_config with the client's file name and selects it in the dropdown.
        /// </summary>
        protected void ButtonSiXmlUpload_OnClick(object sender, EventArgs e)
        {
            try 
            {
                if (FileUploadControl.HasFile)
                {
                    string strFileExt = FileUploadControl.FileName.ToLower();
                    if (strFileExt.EndsWith(".xml"))
                    {
                        string pathBase = System.Web.HttpContext.Current.Server.MapPath("~/");
                        string pathFilename = pathBase + m_SiXmlConfigDirName + FileUploadControl.FileName;
                        XmlDocument Doc = new XmlDocument();
                        // With no resolver, the parser does not fetch external resources such as
                        // DTDs referenced by the uploaded file.
                        Doc.XmlResolver = null;
                        Doc.Load(FileUploadControl.FileContent);

                        FileUploadControl.SaveAs(pathFilename);
                        LabelStatus.Text = "Success: Upload is performed";
                        if (Doc.DocumentElement != null)
                        {
                            ListItem li = new ListItem(FileUploadControl.FileName, FileUploadControl.FileName);
                            // Removing then adding moves an existing entry to the end instead of
                            // listing it twice.
                            if (SiXmlDropdown.Items.Contains(li)) { SiXmlDropdown.Items.Remove(li); };
                            SiXmlDropdown.Items.Add(li);
                            SiXmlDropdown.SelectedValue = FileUploadControl.FileName;
                        }
                        LabelUploadStatus.Text = "Success";
                    }
                    else
                    {
                        LabelUploadStatus.Text = "This is not a valid .xml file.";
                    }
                }
                else
                {
                    LabelUploadStatus.Text = "Please specify the .xml file to upload";
                }

            }
            catch (Exception ex)
            {
                LabelUploadStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Fills the SI dropdown once at control init: "none" first, which ApplyMuxConfig treats as
        /// no file, then every file found in the si_config folder; a missing folder leaves only
        /// "none".
        /// </summary>
        protected void SiXmlDropdown_OnInit(object sender, EventArgs e)
        {
            try
            {
                SiXmlDropdown.Items.Add(new ListItem("none"));
                string pathBase = System.Web.HttpContext.Current.Server.MapPath("~/");
                string pathUploadedFiles = pathBase + m_SiXmlConfigDirName;
                string fileName;
                if (Directory.Exists(pathUploadedFiles))
                {
                    foreach (string pathFilename in Directory.GetFiles(pathUploadedFiles))
                    {
                        fileName = Path.GetFileName(pathFilename);
                        SiXmlDropdown.Items.Add(new ListItem(fileName));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the selected input's current XML from the single-input node, replaces its
        /// &lt;config&gt; child with one built from the form and writes the result back under the
        /// same OID, so other children of the input element are kept.
        /// </summary>
        protected void OnApplyInput(object sender, EventArgs e)
        {
            if (InputInterfacesList.SelectedIndex != -1)
            {
                //// get the last description od the input:
                int selIdx = InputInterfacesList.SelectedIndex + 1;
                string indexStr = selIdx.ToString();
                // The index is appended directly to the base OID string to address one input.
                string readInputDescritionCmd = mibNodeSingleInputConfig.OID + indexStr;
                
                //a workaround for SnmpSharpNet (v 0.9.x) - cannot get indexed single value for string type
                SnmpVersion ver = SnmpVersion.Ver1;
                string[] strOids = new string[1];
                strOids[0] = readInputDescritionCmd;
                Dictionary<Oid, AsnType> ResultOfRead = m_SnmpClient.Get(ver, strOids);
                if (ResultOfRead == null)
                {
                    SetStatus("Failed to get actual input configuration - changes are not applied!");
                    return;
                }
                AsnType AnsType = ResultOfRead[new Oid(readInputDescritionCmd)];

                string configInputOldString = AnsType.ToString();
                
                XmlDocument SelectedInputConfigDoc = new XmlDocument();
                SelectedInputConfigDoc.LoadXml(configInputOldString);
                
                
                // Created by SelectedInputConfigDoc itself, so it can replace a child there
                // without ImportNode.
                XmlNode ConfigNode = GetConfigXml(ref SelectedInputConfigDoc);

                if (ConfigNode == null)
                {
                    SetStatus("Error applying input");
                    return;
                }

                try
                {
                    XmlNodeList nodesConfig = SelectedInputConfigDoc.GetElementsByTagName("config");
                    if (nodesConfig == null)
                    {
                        SelectedInputConfigDoc.ChildNodes[0].AppendChild(ConfigNode);
                    }
                    else
                    { 
                        // The new config takes the place of the first <config> element found,
                        // keeping its position under the input element.
                        SelectedInputConfigDoc.ChildNodes[0].ReplaceChild(ConfigNode, nodesConfig[0]);
                    }

                    StringWriter sw = new StringWriter();
                    SelectedInputConfigDoc.Save(sw);

                    Vb[] SetVariables = new Vb[] { new Vb(new Oid(mibNodeSingleInputConfig.OID + (InputInterfacesList.SelectedIndex + 1).ToString()),
                                                          new OctetString(sw.ToString())) };
                    Dictionary<Oid, AsnType> Result = m_SnmpClient.Set(SnmpVersion.Ver1, SetVariables);
                    if (Result != null)
                        SetStatus("Status: Operation Successful");
                }
                catch (Exception ex)
                {
                    SetStatus(ex.Message);
                }

                // Reloading the list also reloads the parameter form from the device.
                UpdateInterfaces();
            }
            else
            {
                SetStatus("No input selected - cannot apply");
            }
        }

        /// <summary>
        /// Reads the selected input's statistics (suffix = position + 1, e.g. the second row uses
        /// "2") in one Get together with the muxer status; no response marks the connection as lost
        /// and resets the labels, and each label is updated only when its value came back.
        /// </summary>
        protected void UpdateInterfaceStatistics()
        {
            if (InputInterfacesList.Items.Count <= 0) return;
            try
            {
                int ifIdx = InputInterfacesList.SelectedIndex + 1;
                string idxStr = ifIdx.ToString();

                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] {mibNodeMuxerStatus.OID,
                                                                                                   mibNodeInStatsBitrate.OID + idxStr, 
                                                                                                   mibNodeInStatsCCErrors.OID + idxStr, 
                                                                                                   mibNodeInStatsNumFailovers.OID + idxStr,
                                                                                                   mibNodeInStatsSignalStatus.OID + idxStr,
                                                                                                   mibNodeInStatsPacketsInBuf.OID + idxStr
                                                                                                 });
                if (Result == null)
                {
                    OnSnmpCommunicationLost();
                    ResetStatisticsLabels();
                    return;
                }

                AsnType AnsType = Result[new Oid(mibNodeInStatsBitrate.OID + idxStr)];
                if (AnsType != null)
                {
                    Label_InStatsBitrate.Text = "Incoming Bitrate: " + AnsType.ToString();
                }

                AnsType = Result[new Oid(mibNodeInStatsSignalStatus.OID + idxStr)];
                if (AnsType != null)
                {
                    // Values other than the two known signal states show as Unknown.
                    if ((Integer32)AnsType == (int)SignalStatus.stsOK) Label_InStatsSignalStatus.Text = "Signal Status: OK";
                    else if ((Integer32)AnsType == (int)SignalStatus.stsMissing) Label_InStatsSignalStatus.Text = "Signal Status: Missing";
                    else Label_InStatsSignalStatus.Text = "Signal Status: Unknown";
                }

                AnsType = Result[new Oid(mibNodeInStatsCCErrors.OID + idxStr)];
                if (AnsType != null)
                {
                    Label_InStatsCC_Errors.Text = "CC Errors: " + AnsType.ToString();
                }

                AnsType = Result[new Oid(mibNodeInStatsNumFailovers.OID + idxStr)];
                if (AnsType != null)
                {
                    Label_InStatsFailovers.Text = "Signal Interruptions: " + AnsType.ToString();
                }

                AnsType = Result[new Oid(mibNodeInStatsPacketsInBuf.OID + idxStr)];
                if (AnsType != null)
                {
                    Label_PacketsInBuf.Text = "Buffer (packets): " + AnsType.ToString();
                }
            }
            catch (Exception ex)
            {
                SetStatus("Error: Can't get the interface statistics!");
            }
        }

        /// <summary>
        /// Page_Load compares IdConnectionStatus with this text to detect a previous failed
        /// connection and force a full CompleteUpdate after reconnecting.
        /// </summary>
        string m_ConnectionFailedText = "Failed";

        protected void OnSnmpCommunicationLost()
        {
            try
            {
                SetStatus("Status: Error: Communication Failed!");
                IdConnectionStatus.Text = m_ConnectionFailedText; 
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Polls muxer status, uptime and total CC errors in one Get, maps the status code to text,
        /// sets the buttons and refreshes input statistics, then reads the last error message in a
        /// separate Get.
        /// </summary>
        protected void GetStatusUpdatefromDevice()
        {
            try
            {
                // Reset first so a stale bitrate is not shown unless the muxer is running and the
                // extra read succeeds.
                LabelActualOutBitrate.Text = "-";
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] { mibNodeMuxerStatus.OID,
                                                                                                    mibNodeStatsRunningUp.OID,
                                                                                                    mibNodeStatsTotalCCErrors.OID});
                if (Result == null)
                {
                    OnSnmpCommunicationLost();
                    return;
                }

                AsnType AnsType = Result[new Oid(mibNodeMuxerStatus.OID)];
                if (AnsType != null)
                {
                    Integer32 MuxerStatus;
                    MuxerStatus = (Integer32)AnsType;

                    // Codes outside 0 to 6 keep the previous status text but still pass through
                    // the button update below.
                    if (MuxerStatus == 0)
                    {
                        SetStatus("Status: Scanning");
                    }
                    else if (MuxerStatus == 1)
                    {
                        SetStatus("Status: Running");

                        // Actual output bitrate is requested only while running, in its own Get.
                        Dictionary<Oid, AsnType> BitrateResult = m_SnmpClient.Get(SnmpVersion.Ver1, new string[]{mibNodeActualOutBitrate.OID});
                        if (BitrateResult != null)
                        {
                            AnsType = BitrateResult[new Oid(mibNodeActualOutBitrate.OID)];
                            if (AnsType != null)
                            {
                                LabelActualOutBitrate.Text = ((Integer32)AnsType).ToString() + " bps";
                            }
                        }
                    }
                    else if (MuxerStatus == 2)
                    {
                        SetStatus("Status: Ready To Run");
                    }
                    else if (MuxerStatus == 3)
                    {
                        SetStatus("Status: No Data by Input(s)");
                    }
                    else if (MuxerStatus == 4)
                    {
                        SetStatus("Status: Failover");
                    }
                    else if (MuxerStatus == 5)
                    {
                        SetStatus("Status: Stopped");
                    }
                    else if (MuxerStatus == 6)
                    {
                        SetStatus("Status: Licence Limitation");
                    }
                    // Only status 5 counts as stopped: e.g. status 1 gives UpdateButtons(true)
                    // with just Stop enabled, and status 5 re-enables editing and Start.
                    UpdateButtons(MuxerStatus != 5);

                    UpdateInterfaceStatistics();
                }

                AnsType = Result[new Oid(mibNodeStatsRunningUp.OID)];
                if (AnsType != null)
                {
                    // The value is turned into text by its ToString.
                    LabelUptime.Text = "Uptime: " + AnsType;
                }

                AnsType = Result[new Oid(mibNodeStatsTotalCCErrors.OID)];
                if (AnsType != null)
                {
                    LabelCCErrors.Text = "Total CC Errors: " + AnsType;
                }

                // A second Get, so a failed error-message read only changes the last-error label
                // and leaves the status already shown.
                Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] { mibNodeLastErrorMessage.OID });
                if (Result == null)
                {
                    LabelLastError.Text = "Cannot get the message from the firmware";
                    return;
                }
                AnsType = Result[new Oid(mibNodeLastErrorMessage.OID)];
                if (AnsType != null)
                {
                    LabelLastError.Text = ((OctetString)AnsType).ToString();
                }
            }
            catch (Exception ex)
            {
                SetStatus("Error: Can't communicate to the device!");
            }
        }

        protected void ResetStatisticsLabels()
        {
            Label_InStatsCC_Errors.Text = "CC Errors: -";
            Label_InStatsSignalStatus.Text = "Signal Status: Unknown";
            Label_InStatsBitrate.Text = "Incoming Bitrate: -";
            Label_InStatsFailovers.Text = "Signal Interruptions: -";
            Label_PacketsInBuf.Text = "Buffer (packets): -";
        }

        /// <summary>
        /// Same poll as after connecting; any exception that escapes is ignored.
        /// </summary>
        protected void OnStatusTimerTick(object sender, EventArgs e)
        {
            try
            {
                GetStatusUpdatefromDevice();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the SNMP client from ActSnmpIP and ActSnmpPort with community "public" and probes
        /// the device. Any response returns 0 and shows "OK"; no response or an exception returns 2
        /// and shows the failed text. License and device id labels are filled when possible without
        /// affecting the result.
        /// </summary>
        protected int InitSnmp()
        {
            bool result = false;
            try
            {
                //Set SNMP client:
                int iPort = 0;
                // TryParse leaves iPort at 0 and skips construction when the port text is not a
                // number.
                if (int.TryParse(this.ActSnmpPort.Text, out iPort))
                {
                    m_SnmpClient = new SimpleSnmp(this.ActSnmpIP.Text,
                                                  iPort,
                                                  "public",
                                                  m_SnmpTimeout,
                                                  m_SnmpRetry);
                }
                else
                {
                    SetStatus("Error: invalid SNMP port specified");
                }
                
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] { mibNodeMuxerStatus.OID, 
                                                                                                    mibNodeLicenseState.OID,
                                                                                                    mibNodeLicenseCompany.OID,
                                                                                                    mibNodeDeviceId.OID});

                if (Result != null)
                {
                    try
                    {
                        AsnType AnsType = Result[new Oid(mibNodeLicenseState.OID)];
                        int val = (Integer32)AnsType;
                        // A license state of 1 shows the company name; any other value shows
                        // "Trial".
                        if (val == 1)
                        {
                            AnsType = Result[new Oid(mibNodeLicenseCompany.OID)];
                            LabelLicenseType.Text = ((OctetString)AnsType).ToString();
                        }
                        else
                        {
                            LabelLicenseType.Text = "Trial";
                        }

                        AnsType = Result[new Oid(mibNodeDeviceId.OID)];
                        LabelDeviceID.Text = "#" + ((OctetString)AnsType).ToString();
                    }
                    catch (Exception ex)
                    {
                    }
                    // Set once the device answered, even if filling the license labels failed.
                    result = true;
                }

            }
            catch (Exception ex)
            {
                SetStatus(ex.Message);
            }

            if (result)
            {
                IdConnectionStatus.Text = "OK";
                return 0;
            }

            IdConnectionStatus.Text = m_ConnectionFailedText;
            return 2;
        }

        /// <summary>
        /// Declarations of user32 functions called through P/Invoke by OnAdminClick and the hotkey
        /// helpers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int FindWindow(string cls, string wndwText);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int SendMessage(int hWnd, uint Msg, long wparam, long lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern uint RegisterWindowMessage(string msg);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int ShowWindow(int hwnd, int cmd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern long SHAppBarMessage(long dword, int cmd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int RegisterHotKey(IntPtr hwnd, int id, int fsModifiers, int vk);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int UnregisterHotKey(IntPtr hwnd, int id);

        /// <summary>
        /// Last hotkey id handed out; ids start at 1 because it is incremented before use.
        /// </summary>
        private int mHotKeyId = 0;
        /// <summary>
        /// Registers the key with a null window handle under the next id, converting the key value
        /// to a 16-bit number; any exception is ignored.
        /// </summary>
        private void RegisterGlobalHotKey(System.Windows.Forms.Keys hotkey, int modifiers)
        {
            try
            {
                mHotKeyId++;
                if (mHotKeyId > 0) RegisterHotKey(IntPtr.Zero, mHotKeyId, modifiers, Convert.ToInt16(hotkey));
            }
            catch { }
        }

        /// <summary>
        /// Unregisters ids 1 through mHotKeyId; the counter is not reset afterward.
        /// </summary>
        private void UnregisterGlobalHotKey()
        {
            for (int id = 1; id <= mHotKeyId; id++)
            {
                UnregisterHotKey(IntPtr.Zero, id); // unregister all hotkeys
            }
        }

        /// <summary>
        /// Copies the entered address into the Act fields that InitSnmp reads, marks the matching
        /// device active in the devices file, then connects, polls status, builds the interface
        /// list, fills the PID tree and reloads every control.
        /// </summary>
        protected void OnConnectClick(object sender, EventArgs e)
        {
            try
            {
                ActSnmpIP.Text = SnmpIpId.Text;
                ActSnmpPort.Text = SnmpPortId.Text;

                ////---save devices list
                //--set device active - update device list
                try
                {
                    XmlDocument XDoc1 = DevicesList.GetXmlDocument();
                    foreach (XmlNode item in XDoc1.DocumentElement.ChildNodes)
                    {
                        // Only an entry matching both port and ip becomes active, and every other
                        // one is set inactive so at most one such entry is marked; errors in this
                        // block are ignored so the connect still goes ahead.
                        if (item.Attributes["port"].Value.Equals(this.SnmpPortId.Text) &&
                        item.Attributes["ip"].Value.Equals(this.SnmpIpId.Text))
                            item.Attributes["active"].Value = "true";
                        else
                            item.Attributes["active"].Value = "false";
                    }
                    DevicesList.Save();
                }
                catch (Exception ex)
                {
                }


                //--try to connect
                InitSnmp();
                // InitSnmp's result is not checked; a failed connection shows up through the
                // status calls that follow.
                GetStatusUpdatefromDevice();

                //--get device info
                m_InterfaceList = new _InterfaceList(this, m_SnmpClient); 
                UpdateInputStatisticsTree();
                CompleteUpdate();
            }
            catch (Exception ex)
            {
                SetStatus(ex.Message);
            }
        }

        /// <summary>
        /// Fills the editing fields from the devices-file entry at the dropdown's selected
        /// position; any error leaves the fields unchanged.
        /// </summary>
        protected void OnDeviceLoad(object sender, EventArgs e)
        {
            try
            {
                XmlDocument XDoc1 = DevicesList.GetXmlDocument();
                SnmpIpId.Text = XDoc1.DocumentElement.ChildNodes.Item(DevicesListId.SelectedIndex).Attributes["ip"].Value.ToString();
                SnmpPortId.Text = XDoc1.DocumentElement.ChildNodes.Item(DevicesListId.SelectedIndex).Attributes["port"].Value.ToString();
                DeviceNameId.Text = XDoc1.DocumentElement.ChildNodes.Item(DevicesListId.SelectedIndex).Attributes["name"].Value.ToString();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes the entry at the selected position, saves, rebinds the data source and dropdown,
        /// then loads the fields of the entry now selected.
        /// </summary>
        protected void OnDeviceDelete(object sender, EventArgs e)
        {
            XmlDocument XDoc1 = DevicesList.GetXmlDocument();
            XDoc1.DocumentElement.RemoveChild(XDoc1.DocumentElement.ChildNodes.Item(DevicesListId.SelectedIndex));
            DevicesList.Save();
            this.DevicesList.DataBind();
            this.DevicesListId.DataBind();
            OnDeviceLoad(sender, e);
        }

        /// <summary>
        /// Rejects an entry whose ip and port both match an existing one, updates the entry with
        /// the same name, or appends a new inactive entry; then saves, rebinds and selects the
        /// device by name.
        /// </summary>
        protected void OnDeviceSave(object sender, EventArgs e)
        {
            try
            {
                XmlNode xNewNode = null;
                XmlDocument XDoc1 = DevicesList.GetXmlDocument();
                foreach (XmlNode item in XDoc1.DocumentElement.ChildNodes)
                {
                    // The duplicate test runs before the name match, so saving an entry with its
                    // name, ip and port unchanged is reported as already existing.
                    if (item.Attributes["port"].Value.Equals(this.SnmpPortId.Text) &&
                        item.Attributes["ip"].Value.Equals(this.SnmpIpId.Text))
                    {
                        SetStatus("Error saving: such device already exists");
                        return;
                    }
                    if (item.Attributes["name"].Value.Equals(this.DeviceNameId.Text))
                        xNewNode = item;
                }

                if (xNewNode == null)
                {
                    xNewNode = XDoc1.CreateElement("device");
                    XmlNode xAttrIp = XDoc1.CreateNode(XmlNodeType.Attribute, "ip", "");
                    xAttrIp.Value = this.SnmpIpId.Text;
                    xNewNode.Attributes.SetNamedItem(xAttrIp);
                    XmlNode xAttrName = XDoc1.CreateNode(XmlNodeType.Attribute, "name", "");
                    xAttrName.Value = this.DeviceNameId.Text;
                    xNewNode.Attributes.SetNamedItem(xAttrName);
                    XmlNode xAttrPort = XDoc1.CreateNode(XmlNodeType.Attribute, "port", "");
                    xAttrPort.Value = this.SnmpPortId.Text;
                    xNewNode.Attributes.SetNamedItem(xAttrPort);
                    XmlNode xAttrActive = XDoc1.CreateNode(XmlNodeType.Attribute, "active", "");
                    xAttrActive.Value = "false";
                    xNewNode.Attributes.SetNamedItem(xAttrActive);

                    XDoc1.DocumentElement.AppendChild(xNewNode);
                }
                else
                {
                    xNewNode.Attributes["name"].Value = this.DeviceNameId.Text;
                    xNewNode.Attributes["port"].Value = this.SnmpPortId.Text;
                    xNewNode.Attributes["ip"].Value = this.SnmpIpId.Text;
                }

                DevicesList.Save();
                this.DevicesList.DataBind();
                this.DevicesListId.DataBind();
                try
                {
                    // A name that is not a value in the rebound dropdown throws here and is
                    // ignored.
                    this.DevicesListId.SelectedValue = this.DeviceNameId.Text;
                }
                catch (Exception dd) { }
            }
            catch (Exception ex)
            {
                SetStatus("Error saving device: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends a fixed window message through SendMessage, then shows the window with class name
        /// "Shell_TrayWnd".
        /// </summary>
        protected void OnAdminClick(object sender, EventArgs e)
        {
            SendMessage(0xffff, 0x00000205, 0, 0);
            ShowWindow(FindWindow("Shell_TrayWnd", null), 1);
        }

        /// <summary>
        /// On the first request the first active entry in the devices file fills the address
        /// fields. On every request it loads product info and runs InitSnmp; on success it polls
        /// status, builds the interface list and tree, and runs CompleteUpdate only when needed; on
        /// failure it still refreshes the tree and controls, then shows the connection as lost.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            XmlDocument XDoc = new XmlDocument();
            try
            {
                if (!IsPostBack)
                {
                    XDoc.Load(Server.MapPath("~/App_Data/App_LocalResources/Devices.xml"));
                    foreach (XmlNode item in XDoc.DocumentElement.ChildNodes)
                    {
                        // The loop stops at the first entry marked active.
                        if (item.Attributes["active"].Value.Equals("true"))
                        {
                            SnmpIpId.Text = item.Attributes["ip"].Value.ToString();
                            SnmpPortId.Text = item.Attributes["port"].Value.ToString();
                            DeviceNameId.Text = item.Attributes["name"].Value.ToString();
                            this.ActSnmpPort.Text = this.SnmpPortId.Text;
                            this.ActSnmpIP.Text = this.SnmpIpId.Text;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            //-- Product Info
            try
            {
                //ProductInfo
                ProductInfo PI = new ProductInfo();
                LabelProductName.Text = PI.GetProductName();
                ImageLogo.ImageUrl = PI.GetLogoURL();
            }
            catch (Exception ex)
            {
            }


            try
            {
                // Captured before InitSnmp overwrites IdConnectionStatus, so the comparison below
                // sees the state left by the previous request.
                string curState = IdConnectionStatus.Text;
                string curIp = ActSnmpIP.Text;
                int result = InitSnmp();
                if (result == 0)
                {
                    GetStatusUpdatefromDevice();

                    m_InterfaceList = new _InterfaceList(this, m_SnmpClient); 

                    UpdateInputStatisticsTree();
                    try
                    {
                        // && binds tighter than ||, so this reads !IsPostBack || ((failed before
                        // || address changed) && result == 0); e.g. a postback after a failed
                        // state triggers a full reload.
                        if (!IsPostBack ||
                           (curState.Equals(m_ConnectionFailedText) || !curIp.Equals(this.ActSnmpIP.Text)) &&
                           result == 0)
                        {
                            //Update page controls:
                            CompleteUpdate();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                    }
                }
                else
                {
                    // m_InterfaceList is not built in this branch, so on a fresh page instance
                    // CompleteUpdate leaves the type dropdowns empty.
                    UpdateInputStatisticsTree();
                    CompleteUpdate();
                    OnSnmpCommunicationLost();
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString(); 
                SetStatus(ex.Message);
            }
        }


        /// <summary>
        /// Reloads the main settings, resets statistics, rebuilds the input and output type
        /// dropdowns from the interface list, then rebuilds both lists, which also fill their
        /// parameter forms. Finally it refreshes the conditional update panels so a partial
        /// postback shows the changes.
        /// </summary>
        private void CompleteUpdate()
        {
            try
            {
                try
                {
                    this.LabelVersionInfo.Text = "10.0.409";
                }
                catch (Exception ex) { }

                UpdateMuxerConfig();
                ResetStatisticsLabels();

                //-- Update interfaces list
                InputType.Items.Clear();
                OutType.Items.Clear();
                InterfaceText.Items.Clear();
                OutInterfaceText.Items.Clear();

                if (m_InterfaceList != null && m_InterfaceList.m_IntList != null )
                    for (int i = 0; i < m_InterfaceList.m_IntList.Length; i++)
                    {
                        if (m_InterfaceList.m_IntList[i] == null) break;
                        // Text and value are both the type, so the Contains checks below add each
                        // type once per dropdown.
                        ListItem item = new ListItem(m_InterfaceList.m_IntList[i].m_Type, m_InterfaceList.m_IntList[i].m_Type);
                        if (m_InterfaceList.m_IntList[i].m_Direction.Equals("out"))
                        {
                            if (!OutType.Items.Contains(item)) OutType.Items.Add(item.Value);
                        }

                        if (m_InterfaceList.m_IntList[i].m_Direction.Equals("in"))
                        {
                            if (!InputType.Items.Contains(item)) InputType.Items.Add(item.Value);
                        }

                        // An "inout" interface offers its type for both inputs and outputs.
                        if (m_InterfaceList.m_IntList[i].m_Direction.Equals("inout"))
                        {
                            if (!InputType.Items.Contains(item)) InputType.Items.Add(item.Value);
                            if (!OutType.Items.Contains(item)) OutType.Items.Add(item.Value);
                        }
                    }

                this.UpdateInterfaces();
                this.UpdateOutputList();
            }catch (Exception ex){ SetStatus(ex.Message); }

            // Update() is called only for Conditional panels, because calling it on a panel in
            // Always mode throws, and those panels refresh on every postback anyway.
            if (UpdatePanelInputInterfaces.UpdateMode == UpdatePanelUpdateMode.Conditional)
                UpdatePanelInputInterfaces.Update();

            if (UpdatePanelInputParameters.UpdateMode == UpdatePanelUpdateMode.Conditional)
                UpdatePanelInputParameters.Update();

            if (UpdatePanelMainSettings.UpdateMode == UpdatePanelUpdateMode.Conditional)
                UpdatePanelMainSettings.Update();

            if (UpdatePanelOutputInterfaces.UpdateMode == UpdatePanelUpdateMode.Conditional)
                UpdatePanelOutputInterfaces.Update();

            if (UpdatePanelOutputParameters.UpdateMode == UpdatePanelUpdateMode.Conditional)
                UpdatePanelOutputParameters.Update();

            if (UpdatePanel5.UpdateMode == UpdatePanelUpdateMode.Conditional)
                UpdatePanel5.Update();
        }

        protected void LoginView1_ViewChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fetches the complete input info XML and binds it to the PID tree. With no response it
        /// binds a placeholder and shows the tree only when a status probe gets no response either;
        /// an unchanged XML string skips rebinding.
        /// </summary>
        protected void UpdateInputStatisticsTree()
        {
            // Placeholder bound whenever the device gives no input info.
            string strXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><No_Device />";
            try
            {
                Dictionary<Oid, AsnType> Result = m_SnmpClient.Get(SnmpVersion.Ver1, new string[] { mibNodeGetCompleteInputInfo.OID });
                if (Result == null)
                {
                    XmlDataSourceInputs.Data = strXML;
                    XmlDataSourceInputs.DataBind();

                    Dictionary<Oid, AsnType> ResultForStatuscheck = m_SnmpClient.Get(SnmpVersion.Ver1, new string[]{mibNodeMuxerStatus.OID});
                    TreeViewInputs.Visible = ResultForStatuscheck == null;
                    LabelPidTreeText.Visible = ResultForStatuscheck == null;
                    TreeViewInputs.DataBind();
                    return;
                }
                else
                {
                    TreeViewInputs.Visible = true;
                    LabelPidTreeText.Visible = true;
                }
                

                AsnType ResInputInfo = Result[new Oid(mibNodeGetCompleteInputInfo.OID)];
                if (ResInputInfo == null)
                {
                    SetStatus("Error: cannot request inputs' info");
                    XmlDataSourceInputs.Data = strXML;
                    XmlDataSourceInputs.DataBind();
                    return;
                }

                strXML = ResInputInfo.ToString();

                // The hidden field holds the last bound XML string, so identical data does not
                // rebind the tree or add its node bindings again.
                if (strXML.Equals(IdPidTreeHiddenXml.Text)) return;

                //hidden field:
                IdPidTreeHiddenXml.Text = strXML;
                //xml data source:
                XmlDataSourceInputs.Data = strXML;
                XmlDataSourceInputs.DataBind();
                
                //tree view
                TreeViewInputs.DataBindings.Add(new TreeNodeBinding
                { 
                    DataMember = "multiplexer",
                    Text = "PID Tree:"
                });

                // Together with the multiplexer binding above, these map element names to tree
                // levels: the root gets fixed text, while input, program and p nodes take their
                // text from the "view" attribute and their value from "id" or "PID".
                TreeViewInputs.DataBindings.Add(new TreeNodeBinding
                {
                    DataMember = "input",
                    TextField = "view",
                    ValueField = "id"
                });

                TreeViewInputs.DataBindings.Add(new TreeNodeBinding
                {
                    DataMember = "program",
                    TextField = "view",
                    ValueField = "PID"
                });

                TreeViewInputs.DataBindings.Add(new TreeNodeBinding
                {
                    DataMember = "p",
                    TextField = "view",
                    ValueField = "PID"
                });

                // The tree is bound only after all bindings are registered, so each element level
                // renders with its mapping.
                TreeViewInputs.DataSource = XmlDataSourceInputs;
                TreeViewInputs.DataBind();
            }
            catch (Exception ex)
            {
                ex.Message.ToString(); 
            }
        }

        protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {

        }


    }
}
