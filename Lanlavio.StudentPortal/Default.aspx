<%@ Page Language="C#" MasterPageFile="~/Site.Master" Inherits="Lanlavio.StudentPortal._Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <p><asp:DropDownList ID="ddlStudents" runat="server" /> <asp:Label ID="lblResult" runat="server" /></p>
    <p>
        <asp:Button ID="btnModify" runat="server" OnClick="btnModify_Click" Text="Modify" />
        <asp:Button ID="btnInsert" runat="server" OnClick="btnInsert_Click" Text="Insert" />
        <asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" Text="Delete" />
        <asp:Label ID="lblName" runat="server" Text="Name" AssociatedControlID="txtName" />
        <asp:TextBox ID="txtName" runat="server" />
    </p>
    <p>
        <asp:Label ID="lblMarks" runat="server" Text="Marks" AssociatedControlID="txtMarks" />
        <asp:TextBox ID="txtMarks" runat="server" />
        <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" Text="Save" />
        <asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" Text="Add" />
    </p>
</asp:Content>
