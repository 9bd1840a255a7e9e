/*
 * Fills a drop-down with students from a WCF service, then lets the user insert, rename or delete
 * a student and add or save a mark. Each button handler builds a channel, calls one service
 * operation, then updates the drop-down and the result label to match. The service address comes
 * from the WcfServiceUri app setting.
 */
using Lanlavio.Interface;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lanlavio.StudentPortal
{
    public partial class _Default : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks this block is skipped, so the list is not fetched and appended a second
            // time.
            if (!Page.IsPostBack)
            {
                //Create the Channel
                IStudent student = CreateStudentChannel();

                //Get all the Students
                List<ListItem> studentInfoCollection = student.GetStudents();

                // The placeholder is added before the students so it sits first and nothing is
                // preselected.
                ListItem defaultListItem = new ListItem();
                defaultListItem.Value = "-1";
                defaultListItem.Text = "Select a value";
                ddlStudents.Items.Add(defaultListItem);

                foreach (ListItem item in studentInfoCollection)
                {
                    ddlStudents.Items.Add(item);
                }
            }
        }

        // The factory of this request's channel, closed when the page unloads.
        private WebChannelFactory<IStudent> channelFactory;

        protected void Page_Unload(object sender, EventArgs e)
        {
            if (channelFactory != null)
                channelFactory.Close();
        }

        private IStudent CreateStudentChannel()
        {
            // If the key is missing, ToString on null throws NullReferenceException.
            var WcfServiceUri = ConfigurationManager.AppSettings["WcfServiceUri"].ToString();
            // The factory goes in the field so that Page_Unload can close it after the request.
            channelFactory = new WebChannelFactory<IStudent>(new System.ServiceModel.WebHttpBinding(), new Uri(WcfServiceUri));
            return channelFactory.CreateChannel();
        }

        // The value of each student in ddlStudents is its RollNo.
        private int SelectedRollNo
        {
            // With the placeholder selected this yields -1.
            get { return int.Parse(ddlStudents.SelectedValue); }
        }

        // The list is filled on the first load only, so each button keeps it up to date itself.
        protected void btnInsert_Click(object sender, EventArgs e)
        {
            int rollNo = CreateStudentChannel().InsertStudent(new StudentRecord { Name = txtName.Text });
            // The returned roll number becomes the item's value, so SelectedRollNo works for the
            // new student later.
            ddlStudents.Items.Add(new ListItem(txtName.Text, rollNo.ToString()));
            lblResult.Text = "Inserted student " + rollNo;
        }

        protected void btnModify_Click(object sender, EventArgs e)
        {
            CreateStudentChannel().UpdateStudent(new StudentRecord { RollNo = SelectedRollNo, Name = txtName.Text });
            // The selected item is renamed in place, so the list matches without reloading it from
            // the service.
            ddlStudents.SelectedItem.Text = txtName.Text;
            lblResult.Text = "Modified student " + SelectedRollNo;
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            CreateStudentChannel().DeleteStudent(new StudentRecord { RollNo = SelectedRollNo });
            // The roll number is read before the item is removed, because removing it changes the
            // selection.
            lblResult.Text = "Deleted student " + SelectedRollNo;
            ddlStudents.Items.Remove(ddlStudents.SelectedItem);
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // int.Parse throws FormatException if the marks box is empty or not a whole number.
            CreateStudentChannel().InsertMark(new StudentMark { RollNo = SelectedRollNo, Mark = int.Parse(txtMarks.Text) });
            lblResult.Text = "Added the mark of student " + SelectedRollNo;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            CreateStudentChannel().UpdateMarks(new StudentMark { RollNo = SelectedRollNo, Mark = int.Parse(txtMarks.Text) });
            lblResult.Text = "Saved the mark of student " + SelectedRollNo;
        }
    }
}
