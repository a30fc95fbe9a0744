/*
 * Builds the phone list data on the first request. It reads the table from App_Data\PhoneList.xml,
 * or creates and saves an empty table with its schema when the file is absent, then turns every
 * row into a JavaScript object literal in dataInJsArrayFormat. Each field value passes through
 * enq. On postbacks nothing is read, so the field stays empty.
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

namespace CompanyPhoneList
{
    public partial class CompanyPhoneList : System.Web.UI.Page
    {
        /// <summary>
        /// Set only after the whole list is built, so it remains empty on postback or when loading
        /// fails.
        /// </summary>
        public string dataInJsArrayFormat = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            System.Data.DataTable dt;
            string dbFileName = Path.Combine(AppDomain
                                      .CurrentDomain
                                      .BaseDirectory, @"App_Data\PhoneList.xml");
            try
            {
                if (!Page.IsPostBack)
                {
                    if (File.Exists(dbFileName))
                    {
                        dt = new DataTable();
                        dt.ReadXml(dbFileName);                        
                    }
                    else
                    {
                        dt = new DataTable("PhoneList");                        
                        // A new file gets id as an Int32 column that numbers added rows 1, 2, 3
                        // and so on.
                        dt.Columns.Add(new DataColumn("id", typeof(Int32)));
                        dt.Columns[0].AutoIncrement = true;
                        dt.Columns[0].AutoIncrementSeed = 1;
                        dt.Columns[0].AutoIncrementStep = 1;
                        dt.Columns.Add(new DataColumn("name", typeof(string)));
                        dt.Columns.Add(new DataColumn("surname", typeof(string)));
                        dt.Columns.Add(new DataColumn("officeNo", typeof(string)));
                        dt.Columns.Add(new DataColumn("phoneNo", typeof(string)));

                        // Writing with the schema stores the column types and auto-increment
                        // settings in the file, so later ReadXml calls rebuild the same table.
                        dt.WriteXml(dbFileName, XmlWriteMode.WriteSchema);
                    }

                    // Convert loaded data into a JSON array
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    int rowCounter = 0;
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        rowCounter++;
                        // Commas go only between objects: the first row is written bare and each
                        // later row is prefixed, so three rows give {..},{..},{..}.
                        if (rowCounter > 1) sb.Append(",");
                        sb.Append("{" + enq("id") + ":" + enq(dr["id"].ToString()) + ",");                        
                        sb.Append(enq("name") + ":" + enq(dr["name"].ToString()) + ",");
                        sb.Append(enq("surname") + ":" + enq(dr["surname"].ToString()) + ",");
                        sb.Append(enq("officeNo") + ":" + enq(dr["officeNo"].ToString()) + ",");
                        sb.Append(enq("phoneNo") + ":" + enq(dr["phoneNo"].ToString()));
                        sb.Append("}");
                    }

                    // With no rows the result is the wrapper with an empty items array.
                    string finalJsArray = " { identifier: 'id', label: 'CompanyPhoneList', items:[";
                    finalJsArray += sb.ToString();
                    finalJsArray += "]}";

                    dataInJsArrayFormat = finalJsArray;
                }
            }
            catch (Exception ex)
            {
                Response.Write("Error:" + ex.Message);
            }
        }

        private string enq(string txt)
        {
            string enc = txt.Replace("\\", "\\\\");
            enc = enc.Replace("\"", "\\\"");
            enc = enc.Replace("'", "\\'");
            enc = enc.Replace("\n", "\\\n");
            enc = enc.Replace("\r", "\\\r");
            enc = enc.Replace("<", "\\u003c");
            return "\"" + enc + "\"";
        }
    }
}
