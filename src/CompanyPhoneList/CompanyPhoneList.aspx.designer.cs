namespace CompanyPhoneList {
    
    
    public partial class CompanyPhoneList {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
