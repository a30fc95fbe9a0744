/*
 * Backs the popup form that edits or adds one phone list record stored in App_Data\PhoneList.xml.
 * On the first request with an id, Page_Load copies that record into the text boxes. When Save
 * posts back, btSave_Click updates the matching row, or appends a row when no id is given, and
 * rewrites the file. Results reach the parent window through registered script: retVal is passed
 * to newRecordSaved or editedRecordSaved, and errors go to closePopupAndShowError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CompanyPhoneList.services
{
    public partial class CompanyPhoneList_Edit : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            System.Data.DataTable dt;
            string dbFileName = Path.Combine(AppDomain
                                      .CurrentDomain
                                      .BaseDirectory, @"App_Data\PhoneList.xml");
            try
            {
                string id = string.Empty;

                // A missing id throws on null and leaves id empty, so the first load shows blank
                // boxes for a new record.
                try { id = Request.Params["id"].ToString(); }
                catch { }

                // Loading only on the first request matters, because on the Save postback the
                // boxes must keep the typed values for btSave_Click to read.
                if (!Page.IsPostBack && !string.IsNullOrEmpty(id))
                {
                    if (File.Exists(dbFileName))
                    {
                        dt = new DataTable();
                        dt.ReadXml(dbFileName);
                        // int.Parse rejects a non-numeric id with a FormatException, which the
                        // outer catch reports to the parent window.
                        DataRow[] rows = dt.Select("id = " + int.Parse(id));

                        if (rows != null && rows.Length == 1)
                        {
                            tbName.Text = rows[0]["name"].ToString();
                            tbSurname.Text = rows[0]["surname"].ToString();
                            tbOfficeNo.Text = rows[0]["officeNo"].ToString();
                            tbPhoneNo.Text = rows[0]["phoneNo"].ToString();
                        }
                        else
                        {
                            // Runs in the popup once it loads and calls closePopupAndShowError on
                            // the parent window.
                            Page.ClientScript.RegisterStartupScript(
                                this.GetType(), "onLoad",
                                "parent.closePopupAndShowError(\"Record not found, maybe already deleted!\");", true);
                        }
                    }
                    else
                    {
                        Page.ClientScript.RegisterStartupScript(
                            this.GetType(), "onLoad",
                            "parent.closePopupAndShowError(\"Record not found, maybe already deleted!\");", true);
                    }
                }
            }
            catch (Exception ex)
            {
                Page.ClientScript.RegisterStartupScript(
                    this.GetType(), "onLoad",
                    "parent.closePopupAndShowError(\"Error:" + ex.Message + "\");", true);
            }
        }

        protected void btSave_Click(object sender, EventArgs e)
        {
            System.Data.DataTable dt;
            string dbFileName = Path.Combine(AppDomain
                                      .CurrentDomain
                                      .BaseDirectory, @"App_Data\PhoneList.xml");
            try
            {
                string id = string.Empty;
                bool isnewRecord = false;

                // The id is read again from the request on postback, and whether it is empty
                // decides between update and insert.
                try { id = Request.Params["id"].ToString(); }
                catch { }

                if (File.Exists(dbFileName))
                {
                    dt = new DataTable();
                    dt.ReadXml(dbFileName);

                    if (!string.IsNullOrEmpty(id))
                    {
                        DataRow[] rows = dt.Select("id = " + int.Parse(id));

                        if (rows != null && rows.Length == 1)
                        {
                            rows[0]["name"] = tbName.Text;
                            rows[0]["surname"] = tbSurname.Text;
                            rows[0]["officeNo"] = tbOfficeNo.Text;
                            rows[0]["phoneNo"] = tbPhoneNo.Text;
                            dt.AcceptChanges();
                        }
                        else
                        {
                            // This registers the error under the key onLoad, but execution
                            // continues and the file is still rewritten. ClientScriptManager
                            // ignores a second startup script with the same type and key, so the
                            // later editedRecordSaved call is not emitted.
                            Page.ClientScript.RegisterStartupScript(
                                this.GetType(), "onLoad",
                                "parent.closePopupAndShowError(\"Record not found, maybe already deleted!\");", true);
                        }
                    }
                    else
                    {
                        isnewRecord = true;

                        // NewRow fills id from the auto-increment settings restored from the
                        // file's schema, and that id is read back below to return to the client.
                        DataRow newRow = dt.NewRow();

                        newRow["name"] = tbName.Text;
                        newRow["surname"] = tbSurname.Text;
                        newRow["officeNo"] = tbOfficeNo.Text;
                        newRow["phoneNo"] = tbPhoneNo.Text;

                        dt.Rows.Add(newRow);
                        dt.AcceptChanges();

                        id = newRow["id"].ToString();
                    }

                    // Written with the schema so the next ReadXml restores the column types and
                    // auto-increment.
                    dt.WriteXml(dbFileName, XmlWriteMode.WriteSchema);

                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    // Builds retVal by hand and escapes each text box value. id is appended
                    // unescaped because it either passed int.Parse or came from the integer
                    // column. For example, a name of O'Neil becomes "name" : "O\'Neil".
                    sb.Append("{ \"name\" : \"");
                        sb.Append(encodeJsonSpecialChars(tbName.Text));
                    sb.Append("\",\"surname\":\"");
                        sb.Append(encodeJsonSpecialChars(tbSurname.Text));
                    sb.Append("\",\"officeNo\":\"");
                        sb.Append(encodeJsonSpecialChars(tbOfficeNo.Text));
                    sb.Append("\",\"phoneNo\":\"");
                        sb.Append(encodeJsonSpecialChars(tbPhoneNo.Text));
                    sb.Append("\",\"id\":\"");
                        sb.Append(id);
                    sb.Append("\"}");

                    // Client script blocks are emitted before startup scripts, so retVal is
                    // defined by the time the startup call passes it to the parent.
                    Page.ClientScript.RegisterClientScriptBlock(
                        this.GetType(), "ret",
                        "retVal=" + sb.ToString(), true);

                    if (isnewRecord)
                        Page.ClientScript.RegisterStartupScript(
                            this.GetType(), "onLoad",
                            "parent.newRecordSaved(retVal);", true);
                    else
                        Page.ClientScript.RegisterStartupScript(
                            this.GetType(), "onLoad",
                            "parent.editedRecordSaved(retVal);", true);
                }
                else
                {
                    // Saving never creates the file; without it the popup only reports an error.
                    Page.ClientScript.RegisterStartupScript(
                        this.GetType(), "onLoad",
                        "parent.closePopupAndShowError(\"Database not found!\");", true);
                }
            }
            catch (Exception ex)
            {
                Page.ClientScript.RegisterStartupScript(
                    this.GetType(), "onLoad",
                    "parent.closePopupAndShowError(\"Error:" + ex.Message + "\");", true);
            }
        }

        /// <summary>
        /// Applies the same escaping as the list page's enq but without the surrounding quotes,
        /// which the caller writes itself. Backslashes are doubled first so the backslashes added
        /// afterwards are not doubled again.
        /// </summary>
        private string encodeJsonSpecialChars(string txt)
        {
            string enc = txt.Replace("\\", "\\\\");
            enc = enc.Replace("\"", "\\\"");
            enc = enc.Replace("'", "\\'");
            enc = enc.Replace("\n", "\\\n");
            enc = enc.Replace("\r", "\\\r");
            enc = enc.Replace("<", "\\u003c");
            return enc;
        }
    }
}
