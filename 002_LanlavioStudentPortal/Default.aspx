<%@ Page Language="C#" MasterPageFile="~/Site.Master" Inherits="Lanlavio.StudentPortal._Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <p><asp:DropDownList ID="ddlStudents" runat="server" /> <asp:Label ID="lblResult" runat="server" /></p>
    <p>
        <asp:Button ID="btnModify" runat="server" Text="Modify" />
        <asp:Button ID="btnInsert" runat="server" Text="Insert" />
        <asp:Button ID="btnDelete" runat="server" Text="Delete" />
        <asp:Label ID="lblName" runat="server" Text="Name" AssociatedControlID="txtName" />
        <asp:TextBox ID="txtName" runat="server" />
    </p>
    <p>
        <asp:Label ID="lblMarks" runat="server" Text="Marks" AssociatedControlID="txtMarks" />
        <asp:TextBox ID="txtMarks" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="Save" />
        <asp:Button ID="btnAdd" runat="server" Text="Add" />
    </p>
</asp:Content>
