/*
 * Serves one script-callable web method that returns a student's mark as JSON. It reads the
 * connection string from configuration, runs a parameterized join of the mark and record tables
 * for the requested roll number, and builds a StudentMark from the first row, or a mark of zero
 * when nothing matches.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Lanlavio.Interface;
using System.Web.Script.Services;
using System.Web.UI.WebControls;

namespace Lanlavio.StudentService
{
    /// <summary>
    /// Summary description for StudentWebService
    /// </summary>
    [WebService(Namespace = "http://Lanlavio.StudentService/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class StudentWebService : System.Web.Services.WebService
    {
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        [WebMethod]
        public StudentMark GetStudentDetail(StudentRecord stu)
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();

            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);

            int rollNo = stu.RollNo;

            //SqlCommand object
            SqlCommand cmd = new SqlCommand();
            // The inner join returns rows only when the roll number is in both tables, so a
            // student who has no mark yields no rows.
            cmd.CommandText = "SELECT R.RollNo, M.Marks From dbo.StuMark M INNER JOIN dbo.StuRec R ON M.RollNo = R.RollNo WHERE R.RollNo = @rollNo";
            cmd.Parameters.Add(new SqlParameter("@rollNo", SqlDbType.Int)).Value = rollNo;
            cmd.Connection = conn;

                        //SqlDataAdapter object
            SqlDataAdapter da = new SqlDataAdapter(cmd);

            //DataSet object
            DataSet ds = new DataSet();

            //Loading student details to DataSet
            //Open database Connection
            conn.Open();
            // The result table is named StudentDetailRecord, and the lookup below must use the
            // same name.
            da.Fill(ds, "StudentDetailRecord");
            conn.Close();
            string mark = String.Empty;
            if (ds.Tables != null)
            {
                // A missing student or mark leaves mark as an empty string, which gives a Mark of 0.
                if (ds.Tables["StudentDetailRecord"].Rows.Count > 0)
                {
                    // If several mark rows share the roll number, only the first row's mark is
                    // used.
                    DataTable dataTable = ds.Tables["StudentDetailRecord"];

                    //Retriving DataSet values
                        mark = dataTable.Rows[0]["Marks"].ToString();
                }
            }

            StudentMark sMark = new StudentMark();
            // The roll number is echoed from the request, not read from the query result.
            sMark.RollNo = stu.RollNo;
            // For example, a Marks value of 85 becomes 85, while an empty string from no matching
            // row or a NULL Marks value becomes 0.
            sMark.Mark = String.IsNullOrEmpty(mark) ? 0 : Convert.ToInt32(mark);

            return sMark;
            
        }
    }
}
