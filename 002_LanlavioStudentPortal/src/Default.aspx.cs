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
            // Only on the first load; on postback view state restores the list, so filling it
            // again would append duplicate entries.
            if (!Page.IsPostBack)
            {
                // Throws NullReferenceException if the WcfServiceUri app setting is missing.
                var WcfServiceUri = ConfigurationManager.AppSettings["WcfServiceUri"].ToString();
                WebChannelFactory<IStudent> channelFactory = new WebChannelFactory<IStudent>(new System.ServiceModel.WebHttpBinding(), new Uri(WcfServiceUri));

                //Create the Channel
                IStudent student = channelFactory.CreateChannel();

                //Get all the Students
                List<ListItem> studentInfoCollection = student.GetStudents();

                // The "-1" entry goes in first so it sits at index 0 as the prompt, ahead of every
                // student.
                ListItem defalutListItem = new ListItem();
                defalutListItem.Value = "-1";
                defalutListItem.Text = "Select a value";
                ddlStudents.Items.Add(defalutListItem);

                foreach (ListItem item in studentInfoCollection)
                {
                    ddlStudents.Items.Add(item);
                }
            }
        }
    }
}
