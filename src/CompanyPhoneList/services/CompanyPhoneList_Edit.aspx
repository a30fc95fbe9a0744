<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyPhoneList_Edit.aspx.cs" Inherits="CompanyPhoneList.services.CompanyPhoneList_Edit" %>
<!DOCTYPE html>
<html>
<head>
    <title>Company phone list record</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="pnSurname" runat="server">
            <label for="tbSurname">Surname</label>
            <asp:TextBox ID="tbSurname" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbSurname" ErrorMessage="Surname is required" />
        </asp:Panel>
        <asp:Panel ID="pnName" runat="server">
            <label for="tbName">Name</label>
            <asp:TextBox ID="tbName" runat="server" />
        </asp:Panel>
        <asp:Panel ID="pnOfficeNo" runat="server">
            <label for="tbOfficeNo">Office No</label>
            <asp:TextBox ID="tbOfficeNo" runat="server" />
        </asp:Panel>
        <asp:Panel ID="pnPhoneNo" runat="server">
            <label for="tbPhoneNo">Phone No</label>
            <asp:TextBox ID="tbPhoneNo" runat="server" />
        </asp:Panel>
        <asp:Panel ID="Panel1" runat="server">
            <asp:Button ID="btSave" runat="server" Text="Save" OnClick="btSave_Click" />
        </asp:Panel>
    </form>
</body>
</html>
