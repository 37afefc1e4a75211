/*
 * Shows and edits the PID configuration of one multiplexer input, which is held as an XML document
 * and read and written over SNMP. Page_Init reads the query parameters n, ip and port, fetches the
 * input's signal status and config XML, keeps the XML in m_doc and builds one table per program.
 * That table has text boxes, checkboxes and buttons whose IDs embed the PID they edit. On
 * postback, OnApply, OnManualPidAdd and OnManualPidDelete run after those controls have been
 * rebuilt; each calls CoreApply to copy control values back into m_doc attributes, then SETs the
 * whole serialized document to the input's config OID. Controls are found again by rebuilding
 * their IDs from PIDs, so each Get*Control prefix must match its Get*Value reader.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Xml;
using Teltemex;
using SnmpSharpNet;

namespace OctopusMuxer
{
    public partial class PidConfig : System.Web.UI.Page
    {
        private const String tag_ts_id   = "ts_id";
        private const String tag_nw_id   = "nw_id";
        private const String tag_pid_id  = "pid";
        private const String tag_new_pid_id  = "new_pid";
        
        /// <summary>
        /// Shared width for the PID and New PID columns, so the header row and every per-program
        /// table line up even though they are separate tables.
        /// </summary>
        private const int m_pid_cell_width = 70;

        /// <summary>
        /// Common height for every generated text box.
        /// </summary>
        private Unit m_height = Unit.Point(16);

        /// <summary>
        /// Created in Page_Init from the ip and port query parameters; the postback handlers reuse
        /// it for their SET requests.
        /// </summary>
        private SimpleSnmp m_SnmpClient;
        /// <summary>
        /// Zero-based input number from the "n" query parameter; OrderSnmp turns it into the OID
        /// suffix.
        /// </summary>
        private int        m_id;
        /// <summary>
        /// Config XML for this input, loaded in Page_Init and changed in place by CoreApply and the
        /// manual PID handlers before it is sent back.
        /// </summary>
        XmlDocument        m_doc;

        /// <summary>
        /// The SNMP table index is one more than the page's input number. For example, n=0 gives
        /// OID suffix 1 and the title "Input #1".
        /// </summary>
        private int OrderSnmp(int id) { return id + 1;}
        private int OrderArray(int id) { return id;}

        /// <summary>
        /// Counts upward from 1 until base_id plus "_" plus the counter names no control on the
        /// form. Only that suffix is returned, not the whole ID. For example, if "new_pid_256" and
        /// "new_pid_256_1" already exist, the loop stops at i=2 and returns "_2".
        /// </summary>
        private string RandomizeId(string base_id)
        {
            string candidate = base_id;
            int    i         = 0;

            // FindControl returns null once no control has that ID, which ends the search.
            while (Page.Form.FindControl(candidate) != null)
            {
                i++;
                candidate = base_id + "_" + i.ToString();
            }
            Console.WriteLine("_" + i.ToString());
            // The caller appends this suffix to base_id itself.
            return "_" + i.ToString();
        }

        /// <summary>
        /// Builds the New PID box for one PID. When the same PID has already been rendered, as with
        /// a PID listed under two programs, the copy gets a suffixed ID and is disabled. Only the
        /// first, unsuffixed box is read back by GetNewPidValue, so the PID has a single place to
        /// edit it.
        /// </summary>
        protected TextBox GetNewPidControl(string base_pid, string new_pid_value)
        {
            TextBox tbox = new TextBox();
            bool randomize = (Page.Form.FindControl("new_pid_" + base_pid) != null);
            tbox.ID = "new_pid_" + base_pid + (randomize ? RandomizeId("new_pid_" + base_pid) : "");
            if (randomize)
            {
                tbox.Enabled = false;
            }
            // A stored "0" means no remapping, so it is shown as an empty box. CoreApply turns an
            // empty or "0" value back into a missing newPID attribute on the program.
            tbox.Text = new_pid_value.Equals("0") ? "" : new_pid_value;
            tbox.Height = m_height;
            tbox.Width = Unit.Pixel(40);

            return tbox;
        }

        /// <summary>
        /// Checkbox whose checked state means "blocked", the inverse of the XML "pass" attribute.
        /// Duplicate PIDs are handled the same way as in GetNewPidControl.
        /// </summary>
        protected CheckBox GetBlockedControl(string base_pid, bool value)
        {
            CheckBox cbox = new CheckBox();
            bool randomize = (Page.Form.FindControl("pass_" + base_pid) != null);
            cbox.ID = "pass_" + base_pid + (randomize ? RandomizeId("pass_" + base_pid) : "");
            if (randomize)
            {
                cbox.Enabled = false;
            }
            cbox.Checked = value;
            return cbox;
        }

        protected TextBox GetLangControl(string base_pid, string value)
        {
            TextBox tbox = new TextBox();
            bool randomize = (Page.Form.FindControl("lang_" + base_pid) != null);
            tbox.ID = "lang_" + base_pid + (randomize ? RandomizeId("lang_" + base_pid) : "");
            if (randomize)
            {
                tbox.Enabled = false;
            }
            tbox.Text = value;
            tbox.Height = m_height;
            tbox.Width = Unit.Pixel(32);
            return tbox;
        }

        /// <summary>
        /// Keyed by the program's PMT PID; the value is the URL-decoded name passed in by
        /// AdvancedProgramConfigTable.
        /// </summary>
        protected TextBox GetProgNameControl(string base_pid, string value)
        {
            TextBox tbox = new TextBox();
            tbox.ID = "prog_name_" + base_pid;
            tbox.Text = value;
            tbox.Height = m_height;
            tbox.Width = Unit.Pixel(140);
            return tbox;
        }

        protected TextBox GetProviderControl(string base_pid, string value)
        {
            TextBox tbox = new TextBox();
            tbox.ID = "provider_" + base_pid;
            tbox.Text = value;
            tbox.Height = m_height;
            tbox.Width = Unit.Pixel(140);
            return tbox;
        }

        /// <summary>
        /// Box for the program-number override, with "0" shown as empty, as for New PID.
        /// </summary>
        protected TextBox GetNewProgIdControl(string pmt_pid, string value)
        {
            TextBox tbox = new TextBox();
            tbox.ID = "prognum_" + pmt_pid;
            tbox.Text = value.Equals("0") ? "" : value;
            tbox.Height = m_height;
            tbox.Width = Unit.Pixel(140);
            return tbox;
        }

        /// <summary>
        /// Returns null when no "prognode_" box exists; CoreApply treats null like empty and
        /// removes new_number.
        /// </summary>
        protected string GetNewProgIdValue(string pmt_pid)
        {
            try
            {
                // When the control is missing, FindControl gives null, the cast still succeeds,
                // and reading Text throws. The catch turns that into the fallback value. Every
                // Get*Value reader below uses this same pattern.
                TextBox tbox = (TextBox)Page.Form.FindControl("prognum_" + pmt_pid);
                return tbox.Text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the existing button if one with this ID is already on the form, so a second call
        /// for the same PMT PID does not create a duplicate ID.
        /// </summary>
        protected Button GetManualPidAddBtnControl(string pmt_pid)
        {
            try
            {
                Button but = (Button)Page.Form.FindControl("addpid_" + pmt_pid);
                if (but != null)
                {
                   return but;
                }
                but = new Button();
                but.ID = "addpid_" + pmt_pid;
                but.Text = "Add";
                but.Width = Unit.Pixel(55);
                return but;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The ID has the form delpid_PMTPID_EXTPID, and OnManualPidDelete splits it on '_' to
        /// learn what to remove. Both PIDs must therefore be free of underscores.
        /// </summary>
        protected Button GetManualPidDeleteBtnControl(string pmt_pid, string pid)
        {
            try
            {
                Button but = (Button)Page.Form.FindControl("delpid_" + pmt_pid + "_" + pid);
                if (but != null)
                {
                    return but;
                }
                but = new Button();
                but.ID = "delpid_" + pmt_pid + "_" + pid;
                but.Text = "Delete";
                but.Width = Unit.Pixel(55);
                return but;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Entry box for a new explicit PID, reused if already present, as with the buttons.
        /// </summary>
        protected TextBox GetManualPidControl(string pmt_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("extpid_" + pmt_pid);
                if (tbox != null)
                {
                    return tbox;
                }
                tbox = new TextBox();
                tbox.ID = "extpid_" + pmt_pid;
                tbox.Text = "";
                tbox.Height = m_height;
                tbox.Width = Unit.Pixel(40);

                return tbox;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected TextBox GetManualStreamTypeControl(string pmt_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("strtype_" + pmt_pid);
                if (tbox != null)
                {
                    return tbox;
                }
                tbox = new TextBox();
                tbox.ID = "strtype_" + pmt_pid;
                tbox.Text = "";
                tbox.Height = m_height;
                tbox.Width = Unit.Pixel(40);
                return tbox;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Raw stream-type text for the add row; OnManualPidAdd parses it and stores the text as
        /// given.
        /// </summary>
        protected string GetManualStreamTypeValue(string pmt_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("strtype_" + pmt_pid);
                return tbox.Text;
            }
            catch (Exception)
            {
                return "";
            }
        }

        protected string GetManualPidValue(string pmt_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("extpid_" + pmt_pid);
                return tbox.Text;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fallback when the box is missing: for example, an explicit "epid" child has no New PID
        /// box, so this returns "0". Program-level callers treat "0" as no remapping.
        /// </summary>
        protected string GetNewPidValue(string base_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("new_pid_" + base_pid);
                return tbox.Text;
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// The text is URL-encoded before it goes into the XML, and AdvancedProgramConfigTable
        /// URL-decodes it for display, so the name round-trips unchanged.
        /// </summary>
        protected string GetProgNameValue(string base_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("prog_name_" + base_pid);
                return Server.UrlEncode(tbox.Text);
            }
            catch (Exception)
            {
                return "";
            }
        }

        protected string GetProviderValue(string base_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("provider_" + base_pid);
                return Server.UrlEncode(tbox.Text);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Inverts the "blocked" checkbox into a pass flag. A missing checkbox yields true, so the
        /// PID is treated as passing.
        /// </summary>
        protected bool GetPassValue(string base_pid)
        {
            try
            {
                CheckBox cbox = (CheckBox)Page.Form.FindControl("pass_" + base_pid);
                return !cbox.Checked;
            }
            catch (Exception)
            {
                return true;
            }
        }

        protected string GetLangValue(string base_pid)
        {
            try
            {
                TextBox tbox = (TextBox)Page.Form.FindControl("lang_" + base_pid);
                return tbox.Text;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Copies the current form values into m_doc for every program and every child node of it.
        /// Each attribute is set when the form has a value and removed when it is empty, so the XML
        /// mirrors the form after this runs. It changes only m_doc; the callers serialize and send
        /// it. It must run after Page_Init has rebuilt the controls and loaded their posted values.
        /// </summary>
        protected void CoreApply()
        {
            // The program's PMT PID is the key for all of its controls. A program without a PID
            // attribute throws here, and that is not caught in this method.
            foreach (XmlNode program in m_doc.DocumentElement.GetElementsByTagName("program"))
            {
                String pmt_pid = program.Attributes["PID"].Value.ToString();
                String new_pid = GetNewPidValue(pmt_pid);

                // "0" and empty both mean no remapping, so the attribute is dropped rather than
                // stored as zero.
                if (new_pid != null && new_pid.Length != 0 && new_pid != "0")
                {
                    if (program.Attributes["newPID"] == null)
                    {
                        XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "newPID", "");
                        tag.Value = new_pid;
                        program.Attributes.SetNamedItem(tag);
                    }
                    else
                    {
                        program.Attributes["newPID"].Value = new_pid;
                    }
                }
                else
                {
                    if (program.Attributes["newPID"] != null)
                        program.Attributes.Remove(program.Attributes["newPID"]);
                }

                // Passing is the default: the attribute is removed when passing and written as
                // "false" when blocked. Because pass is false in this branch, the value written is
                // always the text "false".
                bool pass = GetPassValue(pmt_pid);
                if (pass)
                {
                    if (program.Attributes["pass"] != null)
                    {
                        program.Attributes.Remove(program.Attributes["pass"]);
                    }
                }
                else
                {
                    if (program.Attributes["pass"] != null)
                    {
                        program.Attributes["pass"].Value = pass.ToString().ToLower();
                    }
                    else
                    {
                        XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "pass", "");
                        tag.Value = pass.ToString().ToLower();
                        program.Attributes.SetNamedItem(tag);
                    }
                }

                // The value is already URL-encoded by GetProgNameValue, so an empty string here
                // means the box was empty or missing.
                String prog_name = GetProgNameValue(pmt_pid);
                if (prog_name.Length == 0)
                {
                    if (program.Attributes["name"] != null)
                        program.Attributes.Remove(program.Attributes["name"]);
                }
                else
                {
                    if (program.Attributes["name"] == null)
                    {
                        XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "name", "");
                        tag.Value = prog_name;
                        program.Attributes.SetNamedItem(tag);
                    }
                    else
                    {
                        program.Attributes["name"].Value = prog_name;
                    }
                }

                String provider = GetProviderValue(pmt_pid);
                if (provider.Length == 0)
                {
                    if (program.Attributes["provider"] != null)
                        program.Attributes.Remove(program.Attributes["provider"]);
                }
                else
                {
                    if (program.Attributes["provider"] == null)
                    {
                        XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "provider", "");
                        tag.Value = provider;
                        program.Attributes.SetNamedItem(tag);
                    }
                    else
                    {
                        program.Attributes["provider"].Value = provider;
                    }
                }

                // Null comes from a missing "prognum_" box and is handled like an empty one.
                String new_prog_id = GetNewProgIdValue(pmt_pid);
                if (new_prog_id == null || new_prog_id.Length == 0)
                {
                    if (program.Attributes["new_number"] != null)
                        program.Attributes.Remove(program.Attributes["new_number"]);
                }
                else
                {
                    if (program.Attributes["new_number"] == null)
                    {
                        XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "new_number", "");
                        tag.Value = new_prog_id.Length > 0 ? new_prog_id : "0";
                        program.Attributes.SetNamedItem(tag);
                    }
                    else
                    {
                        program.Attributes["new_number"].Value = new_prog_id.Length > 0 ? new_prog_id : "0";
                    }
                }

                // Visits every child node, both "p" elementary streams and "epid" explicit
                // entries. Each is keyed by its own PID. A node without attributes, or without a
                // PID attribute, throws inside the try and is skipped.
                foreach (XmlNode child in program)
                {
                    try
                    {
                        // pmt_pid is reused here to hold the child's PID, which keys that child's
                        // New PID, blocked and language controls.
                        pmt_pid = child.Attributes["PID"].Value.ToString();
                        new_pid = GetNewPidValue(pmt_pid);

                        if (new_pid != null && new_pid.Length != 0)
                        {
                            if (child.Attributes["newPID"] == null)
                            {
                                XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "newPID", "");
                                tag.Value = new_pid;
                                child.Attributes.SetNamedItem(tag);
                            }
                            else
                            {
                                child.Attributes["newPID"].Value = new_pid;
                            }
                        }
                        else
                        {
                            if (child.Attributes["newPID"] != null)
                                child.Attributes.Remove(child.Attributes["newPID"]);
                        }

                        // Same rule as for the program: the attribute is present only when
                        // blocked, with the value "false".
                        pass = GetPassValue(pmt_pid);
                        if (pass)
                        {
                            if (child.Attributes["pass"] != null)
                            {
                                child.Attributes.Remove(child.Attributes["pass"]);
                            }
                        }
                        else
                        {
                            if (child.Attributes["pass"] != null)
                            {
                                child.Attributes["pass"].Value = pass.ToString().ToLower();
                            }
                            else
                            {
                                XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "pass", "");
                                tag.Value = pass.ToString().ToLower();
                                child.Attributes.SetNamedItem(tag);
                            }
                        }

                        // A missing language box, as for video PIDs, yields "" and so removes any
                        // stored "lang" attribute.
                        String lang = GetLangValue(pmt_pid);
                        if (lang != null && !lang.Equals(""))
                        {
                            if (child.Attributes["lang"] != null)
                            {
                                child.Attributes["lang"].Value = lang;
                            }
                            else
                            {
                                XmlNode tag = m_doc.CreateNode(XmlNodeType.Attribute, "lang", "");
                                tag.Value = lang;
                                child.Attributes.SetNamedItem(tag);
                            }
                        }
                        else
                        {
                            if (child.Attributes["lang"] != null)
                            {
                                child.Attributes.Remove(child.Attributes["lang"]);
                            }
                        };
                    }
                    catch (Exception)
                    {
                    }

                }
            };
        }

        /// <summary>
        /// Handles the main apply action: writes form values into m_doc and sends the whole
        /// document back to the multiplexer in one SET. The outcome is reported in LabelError.
        /// </summary>
        protected void OnApply(Object sender, EventArgs e)
        {
            try
            {
                // An empty document means Page_Init found no programs, so there is nothing to
                // apply.
                if (m_doc.DocumentElement.ChildNodes.Count == 0)
                    return;

                CoreApply();
                StringWriter xmlWriter = new StringWriter();
                // The full document is serialized as text and sent as a single OctetString value.
                m_doc.Save(xmlWriter);
               
                Console.WriteLine(xmlWriter.ToString().Length + xmlWriter.ToString());
               
                // Targets the same config OID that Page_Init read, built from m_id with OrderSnmp.
                Vb[] varBindSend = new Vb[] { new Vb(new Oid(TeltemexMuxerMib.mibNodeSingleInputConfig.OID + OrderSnmp(m_id)), new OctetString(xmlWriter.ToString())) };
                Dictionary<Oid, AsnType> varBind = m_SnmpClient.Set(SnmpVersion.Ver2, varBindSend);

                // The code treats a null result from Set as a failure to reach the multiplexer.
                if (varBind != null)
                {
                    LabelError.Text = "Operation Successful";
                }
                else
                {
                    LabelError.Text = "Error occured - cannot communicate data to the multiplexer";
                }
            }
            catch (Exception exc)
            {
                LabelError.Text = "Error occured: " + exc.Message;
            }
        }

        /// <summary>
        /// Builds the three-row inner table for the Advanced Config column: program name, provider
        /// and new program ID. Each row is a label plus an edit box keyed by the PMT PID.
        /// </summary>
        protected Table AdvancedProgramConfigTable(string pmt_pid, XmlNode prog_node)
        {
            Table t = new Table();
            t.CssClass = "TeltemexAdvancedConfig";
            TableRow row = new TableRow();
            String progName = "";
            String provider = "";
            String newProgId = "";

            Label label = new Label();

            label.Text = "program name: ";
            TableCell cell = new TableCell();
            cell.Controls.Add(label);

            row.Cells.Add(cell);
            // name and provider are stored URL-encoded by CoreApply, so they are decoded here
            // before being shown.
            if (prog_node.Attributes["name"] != null)
                progName = Server.UrlDecode(prog_node.Attributes["name"].Value);
            cell = new TableCell();
            cell.Controls.Add(GetProgNameControl(pmt_pid, progName));
            row.Cells.Add(cell);
            t.Rows.Add(row);

            row = new TableRow();

            label = new Label();
            label.Text = "provider: ";
            cell = new TableCell();
            cell.Controls.Add(label);
            row.Cells.Add(cell);
            cell = new TableCell();
            if (prog_node.Attributes["provider"] != null)
                provider = Server.UrlDecode(prog_node.Attributes["provider"].Value);
            cell.Controls.Add(GetProviderControl(pmt_pid, provider));
            row.Cells.Add(cell);
            
            t.Rows.Add(row);

            row = new TableRow();
            label = new Label();
            label.Text = "new program ID: ";
            cell = new TableCell();
            cell.Controls.Add(label);
            row.Cells.Add(cell);
            // new_number is shown as stored, with "0" blanked by GetNewProgIdControl.
            if (prog_node.Attributes["new_number"] != null)
                newProgId = prog_node.Attributes["new_number"].Value;
            cell = new TableCell();
            cell.Controls.Add(GetNewProgIdControl(pmt_pid, newProgId));
            row.Cells.Add(cell);
            t.Rows.Add(row);

            return t;
        }

        protected void Page_Unload(Object sender, EventArgs e)
        {
            LabelError.Text = "unload";
        }

        protected void Page_Load(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes one explicit PID. The PMT and explicit PIDs are parsed from the clicked button's
        /// ID; the matching "epid" element is removed, pending form edits are applied, and the
        /// document is sent. On success the page reloads so it is rebuilt from the multiplexer's
        /// copy.
        /// </summary>
        protected void OnManualPidDelete(Object sender, EventArgs e)
        {
            try
            {
                XmlNode         program_node = null;
                Button          b  = (Button)sender;
                string          id = b.ID.ToString();
                // For example, "delpid_256_300" splits into "delpid", "256" and "300". An ID with
                // fewer parts throws when indexed and ends in the catch block.
                string[]        p = id.Split('_'); // delpid_PMTPID_EXTPID

                if (p[1] == null || p[2] == null)
                {
                    LabelError.Text = "Cannot delete PID: internal error";
                    return;
                }
                string pmt_pid      = p[1];
                string ext_pid      = p[2];

                // PIDs are compared as text, so "0256" does not match "256".
                foreach (XmlNode prognode in m_doc.DocumentElement.SelectNodes("program"))
                {
                    if (prognode.Attributes["PID"] != null && prognode.Attributes["PID"].Value.ToString().Equals(pmt_pid))
                    {
                        program_node = prognode;
                        break;
                    }
                }
                if (program_node == null)
                {
                    LabelError.Text = "No PID found to be deleted: Error";
                    return;
                }
                
                if (program_node.SelectNodes("epid") != null)
                {
                    foreach (XmlNode epid in program_node.SelectNodes("epid"))
                    {
                        if (epid.Attributes["PID"] != null && epid.Attributes["PID"].Value.Equals(ext_pid))
                        {
                            // The loop breaks right after the removal, so it never continues over
                            // the changed child list. CoreApply also runs first, so other unsaved
                            // edits are sent in the same SET.
                            program_node.RemoveChild(epid);
                            CoreApply();
                            StringWriter xmlWriter = new StringWriter();
                            m_doc.Save(xmlWriter);

                            Vb[] varBind = new Vb[] { new Vb(new Oid(TeltemexMuxerMib.mibNodeSingleInputConfig.OID + OrderSnmp(m_id)), new OctetString(xmlWriter.ToString())) };
                            Dictionary<Oid, AsnType> result = m_SnmpClient.Set(SnmpVersion.Ver2, varBind);

                            if (result != null)
                            {
                                LabelError.Text = "Delete OK";
                            }
                            else
                            {
                                LabelError.Text = "Error occured - cannot communicate data to the multiplexer";
                                // Returning here skips the redirect so that the error message
                                // stays visible.
                                return;
                            }
                            break;
                        } 
                    }
                }
            }
            catch (Exception exc)
            {
                LabelError.Text = "Error occured: " + exc.Message;
                return;
            }

            // Reached both after a successful delete and when no "epid" matched. Reloading re-runs
            // Page_Init against the stored config.
            Response.Redirect(Request.Url.AbsoluteUri);
        }

        /// <summary>
        /// Adds an explicit PID entered in the add row of one program. It validates the input,
        /// appends an "epid" element with the PID and type attributes, applies the other form
        /// edits, sends the document, and reloads the page on success.
        /// </summary>
        protected void OnManualPidAdd(Object sender, EventArgs e)
        {
            try
            {
                Button b = (Button)sender;
                string id = b.ID.ToString();
                // For example, "addpid_256" gives pmt_pid "256", which also keys the entry boxes
                // for this program.
                string[] p = id.Split('_'); // addpid_PMTPID

                if (p[1] == null)
                {
                    return;
                }
                string pmt_pid = p[1];
                string ext_pid = GetManualPidValue(pmt_pid);
                // Compared as text, so "256" is rejected as the PMT PID itself but "0256" is not
                // caught here.
                if (pmt_pid.Equals(ext_pid))
                {
                    LabelError.Text = "Error: External PID can't be set to PMT PID";
                    return;
                }
                string stream_type = GetManualStreamTypeValue(pmt_pid);
                ushort st = 0;
                ushort ex_pid = 0;
                // Both fields must parse as an unsigned 16-bit number. Empty, negative or
                // non-numeric text fails here, and so does a value above 65535.
                if (!ushort.TryParse(ext_pid, out ex_pid) ||
                    !ushort.TryParse(stream_type, out st))
                {
                    LabelError.Text = "Error: empty field. External PID can't be added";
                    return;
 
                }
                // Accepts 1 to 0x1FFE (8190). For example, 300 passes, while 0 and 8191 are
                // rejected.
                if (ex_pid >= 0x1FFF || ex_pid <= 0)
                {
                    LabelError.Text = "Error: PID shall be in the range 0 < PID < 0x1FFF";
                    return;
                }

                foreach (XmlNode prognode in m_doc.DocumentElement.SelectNodes("program"))
                {
                    if (prognode.Attributes["PID"] != null && prognode.Attributes["PID"].Value.Equals(pmt_pid))
                    {
                        // check whether it already exists
                        if (prognode.SelectNodes("epid") != null)
                        {

                            // Checks all children, both "p" and "epid", so an explicit PID that is
                            // already an elementary PID of this program is also rejected. The
                            // comparison is on the raw text.
                            foreach (XmlNode epid in prognode.ChildNodes)
                            {

                                if (epid.Attributes["PID"] != null  && epid.Attributes["PID"].Value.Equals(ext_pid))
                                {
                                    LabelError.Text = "Error: PID " + ext_pid + " already exists in this PMT";
                                    return;    
                                }

                            }
                        }
                        // The PID and type are stored exactly as typed, not as the parsed numbers.
                        XmlNode epidnode = m_doc.CreateNode(XmlNodeType.Element, "epid", "");
                        XmlNode pidnode = m_doc.CreateNode(XmlNodeType.Attribute, "PID", "");
                        pidnode.Value = ext_pid;
                        epidnode.Attributes.SetNamedItem(pidnode);
                        XmlNode strnode = m_doc.CreateNode(XmlNodeType.Attribute, "type", "");
                        strnode.Value = stream_type;
                        epidnode.Attributes.SetNamedItem(strnode);
                        prognode.AppendChild(epidnode);
                        break;
                    }
                }

                // Applying the form here also sends any other pending edits on the page along with
                // the new PID.
                CoreApply();
                StringWriter xmlWriter = new StringWriter();
                m_doc.Save(xmlWriter);

                Vb[] varBind = new Vb[] { new Vb(new Oid(TeltemexMuxerMib.mibNodeSingleInputConfig.OID + OrderSnmp(m_id)), new OctetString(xmlWriter.ToString())) };
                Dictionary<Oid, AsnType> result = m_SnmpClient.Set(SnmpVersion.Ver2, varBind);

                if (result != null)
                {
                    LabelError.Text = "Operation Successful";
                    // Clears the entry boxes before the redirect reloads the page.
                    GetManualPidControl(pmt_pid).Text = "";
                    GetManualStreamTypeControl(pmt_pid).Text = "";
                    Response.Redirect(Request.Url.AbsoluteUri);
                }
                else
                {
                    LabelError.Text = "Error occured - cannot communicate data to the multiplexer";
                }
            }
            catch (Exception exc)
            {
                LabelError.Text = "Error occured: " + exc.Message;
            }
        }

        /// <summary>
        /// Runs before postback data and events, which is why all dynamic controls are built here:
        /// their posted values are restored and their Click handlers are attached before the
        /// handlers fire. It first reads the config over SNMP into m_doc, then builds the header
        /// table and one table per program.
        /// </summary>
        protected void Page_Init(Object sender, EventArgs e)
        {

            String  asn_value  = "";
            string  hostip;                                            
            int     hostport;
            // request the octet string from the multiplexer 

            try
            {
                // All three query parameters are required; without them no client or document is
                // created and the page shows only this message.
                if (Page.Request["n"]    == null ||
                    Page.Request["port"] == null ||
                    Page.Request["ip"]   == null)
                {
                    LabelError.Text = "Invalid request parameters";
                    return;
                }
                // A non-numeric n or port throws, and the error is shown with the "Error 10001"
                // prefix.
                m_id     = int.Parse(Page.Request["n"]);
                hostip   = Page.Request["ip"];
                hostport = int.Parse(Page.Request["port"]);
                Page.Title = "Input #" + (m_id + 1).ToString();
                IdHeader.Text = Page.Title;
                // SnmpSharpNet client with community "public", a 1000 ms timeout and 3 retries.
                m_SnmpClient = new SimpleSnmp(hostip, hostport, "public", 1000, 3);
                if (m_SnmpClient != null)
                {
                    string cur_input = OrderSnmp(m_id).ToString();

                    string mibNodeName = TeltemexMuxerMib.mibNodeSingleInputConfig.OID + cur_input;

                    // A single GET fetches both the signal status and the config XML for this
                    // input; the results are keyed by Oid.
                    Dictionary<Oid, AsnType> result = m_SnmpClient.Get(SnmpVersion.Ver2, 
                        new string[] {TeltemexMuxerMib.mibNodeInStatsSignalStatus.OID + cur_input, 
                                      mibNodeName});

                    if (result == null)
                    {
                       LabelError.Text = "Error: No communication to the multiplexer engine";
                       return;
                    }

                    // Only the status text is shown; a missing status does not stop the config
                    // from loading.
                    AsnType mibValue = result[new Oid(TeltemexMuxerMib.mibNodeInStatsSignalStatus.OID + cur_input)];
                    if (mibValue != null)
                    {
                        if ((Integer32)mibValue == (int)SignalStatus.stsOK)
                        {
                            LabelError.Text = "Signal Status: OK";
                        }
                        else if ((Integer32)mibValue == (int)SignalStatus.stsMissing)
                        {
                            LabelError.Text = "Signal Status: Missing";
                        }
                        else
                        {
                            LabelError.Text = "Signal Status: Unknown";
                        }
                    }
                    else
                    {
                         LabelError.Text = "Cannot determine signal status: Refresh the page";
                    }

                    if (result != null)
                    {
                        mibValue = result[new Oid(mibNodeName)];
                        asn_value = mibValue.ToString();
                        m_doc = new XmlDocument();
                        m_doc.LoadXml(asn_value);
                        // A document whose only child is "config" has no program data yet, so the
                        // scan info for the same input is loaded into m_doc instead.
                        if (m_doc.DocumentElement.ChildNodes.Count == 1 && 
                            m_doc.DocumentElement.ChildNodes[0].Name == "config")
                        // the data is not loaded yet: we request the scanning info instead
                        {
                            mibNodeName = TeltemexMuxerMib.mibNodeSingleInputScanInfo.OID + OrderSnmp(m_id);
                            result      = m_SnmpClient.Get(SnmpVersion.Ver2, new string[] {mibNodeName});
                            mibValue    = result[new Oid(mibNodeName)];
                            asn_value   = mibValue.ToString();
                            m_doc.LoadXml(asn_value);

                        }
                        // Nothing to render, so the method stops before building any tables.
                        if (m_doc.DocumentElement.ChildNodes.Count == 0)
                        {
                            LabelError.Text = "No Valid Interface info provided";
                            return;
                        }
                        // An optional "view" attribute on the first child is added to the page
                        // title.
                        XmlNode prog_node = m_doc.DocumentElement.ChildNodes[0];
                        if (prog_node.Attributes["view"] != null)
                        {
                            Page.Title += " - " + prog_node.Attributes["view"].Value;
                        }
                        
                        IdHeader.Text = Page.Title;
                    }
                }
            }
            catch (Exception exc)
            {
                LabelError.Text = "Error 10001: " + exc.Message;
                return;
            }
            try{
                // render the main table
                Table main_table = new Table();
                main_table.CellSpacing = 5;
                main_table.CssClass = "TeltemexAdvancedConfigBold";
                // The header is its own table, and each program gets a separate table added to the
                // same placeholder. The fixed column widths (420, 70, 70, 140, 420 pixels) are
                // what keep them aligned.
                MainTablePlaceholder.Controls.Add(main_table);
                TableRow tr_header = new TableRow();
                tr_header.VerticalAlign = VerticalAlign.Top;
                // PID info cell
                TableCell tc_header = new TableCell();
                tc_header.Width = Unit.Pixel(420);
                tc_header.Text = "PID Info";
                tr_header.Cells.Add(tc_header);
                // PID cell
                tc_header = new TableCell();
                tc_header.Text = "PID";
                tc_header.Width = Unit.Pixel(m_pid_cell_width);
                tr_header.Cells.Add(tc_header);
                // new PID cell
                tc_header = new TableCell();
                tc_header.Text = "New PID";
                tc_header.Width = Unit.Pixel(m_pid_cell_width);
                tr_header.Cells.Add(tc_header);
                tc_header = new TableCell();
                tc_header.Width = Unit.Pixel(140);
                
                Table tab = new Table();
                TableRow trca = new TableRow();
                tab.CssClass = "TeltemexAdvancedConfigBold";
               
                TableCell tca = new TableCell();
                tca.VerticalAlign = VerticalAlign.Top;
                tca.Text = "PID Filtering";
                tca.ColumnSpan = 2;
                trca.Cells.Add(tca);
                tab.Rows.Add(trca);
                trca = new TableRow();
                tca = new TableCell();
                // These buttons run browser script through OnClientClick; no server handler is
                // attached to them here.
                Button blockbut = new Button();
                blockbut.Text = "block all";
                blockbut.CssClass = "TeltemexMainInfo";
                blockbut.OnClientClick += "js:BlockAll()";
                tca.Controls.Add(blockbut);
                trca.Cells.Add(tca);
                tca = new TableCell();
                Button unblockbut = new Button();
                unblockbut.Text = "unblock";
                unblockbut.CssClass = "TeltemexMainInfo";
                unblockbut.OnClientClick += "js:UnblockAll()";
                tca.Controls.Add(unblockbut);
                trca.Cells.Add(tca);
                tab.Rows.Add(trca);
                tc_header.Controls.Add(tab);
                tr_header.Cells.Add(tc_header);
                
                // Advanced config cell
                tc_header = new TableCell();
                tc_header.Text = "Advanced Config";
                tc_header.Width = Unit.Pixel(420);
                tr_header.Cells.Add(tc_header);
                tr_header.Height = Unit.Pixel(20);
                main_table.Rows.Add(tr_header);
                // Each program needs the attributes number, PID, newPID and pass. If any is
                // missing, the outer catch stops rendering of that program and every later one and
                // shows the exception message.
                foreach (XmlNode prog_node in m_doc.DocumentElement.SelectNodes("program"))
                {
                    Table prog_table = new Table();
                    prog_table.CssClass = "ClassPidInfo";

                    MainTablePlaceholder.Controls.Add(prog_table);
                    TableRow prog_tr = new TableRow();
                    prog_tr.CssClass = "TeltemexPmtPid";

                    TableCell prog_td = new TableCell();
                    // For example, number "1" and PID "256" render as "Program #1 (PID: 256)".
                    prog_td.Text = "Program #" + prog_node.Attributes["number"].Value.ToString() + " (PID: " + prog_node.Attributes["PID"].Value.ToString() + ")";
                    prog_td.Width = Unit.Pixel(420);
                    prog_tr.Cells.Add(prog_td);

                    String pmt_pid = prog_node.Attributes["PID"].Value.ToString();
                    prog_td = new TableCell();
                    prog_td.Width = Unit.Pixel(m_pid_cell_width);
                    prog_td.Text = pmt_pid;
                    prog_tr.Cells.Add(prog_td);

                    prog_td = new TableCell();
                    prog_td.Controls.Add(GetNewPidControl(pmt_pid, prog_node.Attributes["newPID"].Value));
                    prog_td.Width = Unit.Pixel(m_pid_cell_width);
                    prog_tr.Cells.Add(prog_td);

                    prog_td = new TableCell();
                    prog_td.CssClass = "teltemexcheckbox";
                    // The checkbox shows "blocked", so pass="true" renders unchecked and
                    // pass="false" renders checked.
                    prog_td.Controls.Add(GetBlockedControl(pmt_pid, !bool.Parse(prog_node.Attributes["pass"].Value)));
                    prog_td.Width = Unit.Pixel(140);
                    prog_tr.Cells.Add(prog_td);
                    prog_td = new TableCell();
                    prog_td.CssClass = "TeltemexAdvancedConfig";
                    prog_td.Width = Unit.Pixel(420);
                    prog_td.Controls.Add(AdvancedProgramConfigTable(pmt_pid, prog_node));
                    prog_tr.Cells.Add(prog_td);
                    prog_table.Rows.Add(prog_tr);

                    // Only "p" children become rows here; "epid" children are rendered by
                    // RenderManualPids.
                    foreach (XmlNode child_node in prog_node.SelectNodes("p"))
                    {
                        prog_tr = new TableRow();
                        prog_tr.CssClass = "TeltemexOtherPid";
                        prog_td = new TableCell();
                        string pid_type     = child_node.Attributes["type"].Value;
                        string pid_type_str = pid_type;

                        bool   has_lang    = false;
                        // Maps the decimal stream-type text to a label and row style. Audio and
                        // teletext types also get a language box. Unlisted types show "Unknown"
                        // and keep the default row style.
                        switch (pid_type)
                        {
                        case "27":
                            pid_type_str  = "H264 Video";
                            prog_tr.CssClass =  "TeltemexVideoPid";
                            break;
                        case "15":
                            pid_type_str  = "AAC Audio";
                            prog_tr.CssClass = "TeltemexAudioPid";
                            has_lang    = true;
                            break;
                        case "1":
                            pid_type_str  = "MPEG1 Video";
                            prog_tr.CssClass = "TeltemexVideoPid";
                            break;
                        case "2":
                            pid_type_str  = "MPEG2 Video";
                            prog_tr.CssClass = "TeltemexVideoPid";
                            break;
                        case "3":
                            pid_type_str  = "MPEG1 Audio";
                            prog_tr.CssClass = "TeltemexAudioPid";
                            has_lang    = true;
                            break;
                        case "4":
                            pid_type_str  = "MPEG2 Audio";
                            prog_tr.CssClass = "TeltemexAudioPid";
                            has_lang    = true;
                            break;
                        case "6":
                            pid_type_str  = "DVB Teletext";
                            prog_tr.CssClass = "TeltemexOtherPid";
                            has_lang    = true;
                            break;
                        case "189":
                            pid_type_str  = "Dolby AC3";
                            prog_tr.CssClass = "TeltemexAudioPid";
                            has_lang      = true;
                            break;
                        default:
                            pid_type_str  = "Unknown";
                            break;
                        }
                        prog_td.Text = pid_type_str;
                        prog_tr.Cells.Add(prog_td);

                        prog_td = new TableCell();
                        string pid_str = child_node.Attributes["PID"].Value;
                        prog_td.Text = pid_str;
                        prog_tr.Cells.Add(prog_td);
                        prog_td = new TableCell();
                        // The child's own PID is the control key, so a PID shared with an earlier
                        // row gets a disabled, suffixed copy.
                        prog_td.Controls.Add(GetNewPidControl(pid_str, child_node.Attributes["newPID"].Value));
                        prog_tr.Cells.Add(prog_td);
                        prog_td = new TableCell();
                        prog_td.VerticalAlign = VerticalAlign.Top;
                        prog_td.CssClass = "teltemexcheckbox";
                        prog_td.Controls.Add(GetBlockedControl(pid_str, !bool.Parse(child_node.Attributes["pass"].Value)));
                        prog_tr.Cells.Add(prog_td);
                        try
                        {
                            // Rows without a language box are one cell shorter, and CoreApply
                            // removes their "lang" attribute.
                            if (has_lang)
                            {
                                prog_td = new TableCell();
                                Label ll = new Label();
                                ll.Text = "language code: ";
                                ll.CssClass = "TeltemexAdvancedConfig";
                                prog_td.Controls.Add(ll);
                                
                                string lang_code = "";
                                if (child_node.Attributes["lang"] != null)
                                    lang_code = child_node.Attributes["lang"].Value;
                                prog_td.Controls.Add(GetLangControl(pid_str, lang_code));
                                prog_tr.Cells.Add(prog_td);
                                
                            }
                        }
                        
                        catch (Exception) { }
                        prog_table.Rows.Add(prog_tr);
                    };
                    // The explicit PID rows and the add row go at the end of this program's table.
                    RenderManualPids(prog_node, prog_table);
                };
            }
            catch (Exception exc)
            {
                LabelError.Text = exc.Message;
            }
        }

        /// <summary>
        /// Adds one row per "epid" child with its PID, type and a Delete button, then a final row
        /// with PID and type boxes and an Add button. The buttons get their Click handlers here on
        /// every request, since that is how dynamically created buttons raise events on postback.
        /// </summary>
        protected void RenderManualPids(XmlNode prog_node, Table t)
        {
            if (prog_node == null)
            {
                return;
            }

            // A malformed "epid", for example one without a type attribute, is skipped silently
            // while the others are still rendered.
            foreach (XmlNode epid_node in prog_node.SelectNodes("epid"))
            {
                try
                {
                    string pmt_pid = prog_node.Attributes["PID"].Value.ToString();
                    TableRow tr  = new TableRow();
                    tr.CssClass = "TeltemexPmtPid";
                    TableCell td = new TableCell();
                    td.Text = "Explicit PID";
                    tr.Cells.Add(td);
                    td = new TableCell();
                    td.Text = epid_node.Attributes["PID"].Value.ToString();
                    tr.Cells.Add(td);
                    td = new TableCell();
                    td.Text = epid_node.Attributes["type"].Value.ToString();
                    tr.Cells.Add(td);
                    td = new TableCell();
                    tr.Cells.Add(td);
                    td = new TableCell();
                    // The button ID encodes both PIDs, and OnManualPidDelete later parses them
                    // back out of it.
                    Button but = GetManualPidDeleteBtnControl(pmt_pid, epid_node.Attributes["PID"].Value.ToString());
                    but.Click += new EventHandler(this.OnManualPidDelete);
                    td.Controls.Add(but);
                    tr.Cells.Add(td);
                    t.Rows.Add(tr);
                }
                catch (Exception)
                {
                }

            }
            // The add row is always rendered, even when the program has no explicit PIDs yet.
            try
            {
                string pmt_pid = prog_node.Attributes["PID"].Value.ToString();
                TableRow tr2 = new TableRow();
                tr2.CssClass = "TeltemexPmtPid";
                TableCell td2 = new TableCell();
                td2.Text = "Explicit PID";
                tr2.Cells.Add(td2);
                td2 = new TableCell();
                TextBox tb = GetManualPidControl(pmt_pid);
                td2.Controls.Add(tb);
                tr2.Cells.Add(td2);
                td2 = new TableCell();
                TextBox tb2 = GetManualStreamTypeControl(pmt_pid);
                td2.Controls.Add(tb2);
                tr2.Cells.Add(td2);
                td2 = new TableCell();
                tr2.Cells.Add(td2);
                td2 = new TableCell();
                // If this returns null, subscribing to Click throws and the message is shown in
                // LabelError.
                Button but2 = GetManualPidAddBtnControl(pmt_pid);
                but2.Click += new EventHandler(this.OnManualPidAdd);
                td2.Controls.Add(but2);
              
                tr2.Cells.Add(td2);
                t.Rows.Add(tr2);
            }
            catch (Exception exc)
            {
                LabelError.Text = exc.Message;
            }
        }
        
    }
}
