namespace CompanyPhoneList.services {
    
    
    public partial class CompanyPhoneList_Edit {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Panel pnSurname;
        protected System.Web.UI.WebControls.TextBox tbSurname;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Panel pnName;
        protected System.Web.UI.WebControls.TextBox tbName;
        protected System.Web.UI.WebControls.Panel pnOfficeNo;
        protected System.Web.UI.WebControls.TextBox tbOfficeNo;
        protected System.Web.UI.WebControls.Panel pnPhoneNo;
        protected System.Web.UI.WebControls.TextBox tbPhoneNo;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Button btSave;
    }
}
