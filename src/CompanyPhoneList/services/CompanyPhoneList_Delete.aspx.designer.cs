namespace CompanyPhoneList.services {
    
    
    public partial class CompanyPhoneList_Delete {
    }
}
