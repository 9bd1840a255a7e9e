namespace Lanlavio.StudentPortal
{
    public partial class _Default
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlStudents;

        protected global::System.Web.UI.WebControls.Label lblResult;

        protected global::System.Web.UI.WebControls.Button btnModify;

        protected global::System.Web.UI.WebControls.Button btnInsert;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.Label lblMarks;

        protected global::System.Web.UI.WebControls.TextBox txtMarks;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnAdd;
    }
}
