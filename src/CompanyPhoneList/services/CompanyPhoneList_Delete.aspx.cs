/*
 * Deletes the phone list record named by the id request parameter from App_Data\PhoneList.xml. It
 * answers with a call to the function named by the callback parameter, passing 'OK:' or 'Error:'
 * plus a message. A missing id, or anything other than one matching row, is thrown and routed
 * through the catch into that same reply.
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
    public partial class CompanyPhoneList_Delete : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string retMsg = string.Empty;
            string callback = string.Empty;

            try
            {
                Response.Clear();
                Response.ContentType = "text/javascript";

                System.Data.DataTable dt = new DataTable();
                string id = string.Empty;
                string dbFileName = Path.Combine(AppDomain
                                      .CurrentDomain
                                      .BaseDirectory, @"App_Data\PhoneList.xml");

                // A missing parameter makes ToString throw on null, and the empty catch keeps the
                // empty default. A missing callback therefore yields output starting with ' ('.
                try { callback = Request.Params["callback"].ToString(); }
                catch { }

                try { id = Request.Params["id"].ToString(); }
                catch { }

                if (!string.IsNullOrEmpty(id))
                {
                    dt.ReadXml(dbFileName);

                    // Quoting the id and doubling any quote inside it keeps the whole value a
                    // single literal in the filter expression.
                    DataRow[] rows = dt.Select("id = '" + id.Replace("'", "''") + "'");

                    // Exactly one match is required; zero or several rows both end in the
                    // not-found error.
                    if (rows != null && rows.Length == 1)
                    {
                        dt.Rows.Remove(rows[0]);
                        dt.WriteXml(dbFileName, XmlWriteMode.WriteSchema);

                        retMsg = "OK:";
                    }
                    else
                        throw new Exception("Record to delete not found !");
                }
                else
                    throw new Exception("Record to delete not specified!");
            }
            catch (Exception ex)
            {
                retMsg = "Error:" + ex.Message;
            }

            // Outside the try, so success and error both produce the callback reply; Response.End
            // then stops any further page output.
            Response.Write(callback + " ('" + retMsg + "');");
            Response.End();
        }
    }
}
