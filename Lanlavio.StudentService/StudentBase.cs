using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Web.UI.WebControls;
using Lanlavio.Interface;
using System.Collections.Generic;


namespace Lanlavio.StudentService
{
    /// <summary>
    /// Shared ADO.NET data access for the student service; every method opens its own connection
    /// from the "LanlavioSiteConnectionString" entry and closes it before returning.
    /// </summary>
    public class StudentBase
    {
        /// <summary>
        /// Returns one ListItem per row of dbo.StuRec, with Name as the text and RollNo as the
        /// value; an empty table gives an empty list.
        /// </summary>
        public List<ListItem> GetStudents()
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();

            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);
            //SqlCommand object
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = "SELECT RollNo, Name From dbo.StuRec";
            cmd.Connection = conn;

            //SqlDataAdapter object
            SqlDataAdapter da = new SqlDataAdapter(cmd);

            //DataSet object
            DataSet ds = new DataSet();

            //Loading students to DataSet
            //Open database Connection
            conn.Open();
            // Fill puts the result in a table named "StudentRecord", and the lookups below use
            // that same name.
            da.Fill(ds, "StudentRecord");
            conn.Close();

            List<ListItem> listData = new List<ListItem>();

            if(ds.Tables != null)
            {
                // Fill always creates the named table, even with zero rows, so this check only
                // skips the loop for an empty result.
                if (ds.Tables["StudentRecord"].Rows.Count > 0)
                {
                    int numOfRows = ds.Tables["StudentRecord"].Rows.Count;

                    DataTable dataTable = ds.Tables["StudentRecord"];

                    //Retriving DataSet values
                    for (int i = 0; i < numOfRows; i++)
                    {
                        //Adding Students rollNo and name to list
                        listData.Add(new ListItem(dataTable.Rows[i]["Name"].ToString(), dataTable.Rows[i]["RollNo"].ToString()));
                    }
                }
            }
            
            cmd.Dispose();


            //Returns list datas
            return listData;
        }

        /// <summary>
        /// Adds a student by name only and returns the RollNo the database assigned to the new row.
        /// </summary>
        public int InsertStudent(StudentRecord stuRec)
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();

            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);
            //SqlCommand object
            SqlCommand cmd = new SqlCommand();

            string studentName = stuRec.Name;

            // SCOPE_IDENTITY returns the identity made in this batch, so identities from other
            // sessions never leak into the result.
            cmd.CommandText = "INSERT INTO dbo.StuRec(Name) VALUES (@stuName); SELECT SCOPE_IDENTITY()";
            cmd.Parameters.Add(new SqlParameter("@stuName", SqlDbType.VarChar)).Value = studentName;
            cmd.Connection = conn;

            //Opwn database Connection & insert student record
            conn.Open();
            object i;
            try
            {
                i = cmd.ExecuteScalar();
            }
            finally
            {
                conn.Close();
            }
            cmd.Dispose();


            //return scalar value
            return int.Parse(i.ToString());
        }

        /// <summary>
        /// Changes the mark row with a matching RollNo; when no row matches, nothing changes and no
        /// error is raised.
        /// </summary>
        public void UpdateMarks(StudentMark stuMark)
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();

            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);
            //SqlCommand object
            SqlCommand cmd = new SqlCommand();

            int studentRoll = stuMark.RollNo;
            int markValue = stuMark.Mark;

            cmd.CommandText = "UPDATE dbo.StuMark SET Marks = @mark WHERE RollNo = @stuRoll";
            cmd.Parameters.Add(new SqlParameter("@mark", SqlDbType.Int)).Value = markValue;
            cmd.Parameters.Add(new SqlParameter("@stuRoll", SqlDbType.Int)).Value = studentRoll;
            cmd.Connection = conn;

            //Open database Connection
            conn.Open();
            //Execute command with no result
            cmd.ExecuteNonQuery();
            conn.Close();
            cmd.Dispose();
        }

        /// <summary>
        /// Renames the student with the given RollNo; an unknown RollNo updates zero rows and still
        /// returns normally.
        /// </summary>
        public void UpdateStudent(StudentRecord stuRec)
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();

            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);
            //SqlCommand object
            SqlCommand cmd = new SqlCommand();

            int studentRoll = stuRec.RollNo;
            string studentName = stuRec.Name;

            cmd.CommandText = "UPDATE dbo.StuRec SET Name = @stuName WHERE RollNo = @stuRoll";
            cmd.Parameters.Add(new SqlParameter("@stuName", SqlDbType.VarChar)).Value = studentName;
            cmd.Parameters.Add(new SqlParameter("@stuRoll", SqlDbType.Int)).Value = studentRoll;
            cmd.Connection = conn;

            //Open database Connection
            conn.Open();
            //Execute command with no result
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
            cmd.Dispose();

        }

        /// <summary>
        /// Adds a new mark row and does not check whether the student already has one.
        /// </summary>
        public void InsertMark(StudentMark stuMark)
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();

            

            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);
            //SqlCommand object
            SqlCommand cmd = new SqlCommand();
            

            int studentRoll = stuMark.RollNo;
            int markValue = stuMark.Mark;

            cmd.CommandText = "INSERT INTO dbo.StuMark(RollNo,Marks) VALUES (@stuRoll, @stuMarks)";
            cmd.Parameters.Add(new SqlParameter("@stuRoll", SqlDbType.Int)).Value = studentRoll;
            cmd.Parameters.Add(new SqlParameter("@stuMarks", SqlDbType.Int)).Value = markValue;
            cmd.Connection = conn;

            //Open database Connection
            conn.Open();
            //Exceute query without return type
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
            cmd.Dispose();
        }

        /// <summary>
        /// Removes a student together with that student's marks.
        /// </summary>
        public void DeleteStudent(StudentRecord stuRec)
        {
            //Get Connection String from web.config file
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["LanlavioSiteConnectionString"].ToString();
            
            //SqlConnection object
            SqlConnection conn = new SqlConnection(strConnString);
            //SqlCommand object
            SqlCommand cmd = new SqlCommand();

            int studentRoll = stuRec.RollNo;

            // Marks go first so no StuMark row is left pointing at a RollNo that no longer exists
            // in StuRec.
            cmd.CommandText = "DELETE FROM dbo.StuMark WHERE RollNo = @rollNo";
            cmd.Parameters.Add(new SqlParameter("@rollNo", SqlDbType.Int)).Value = studentRoll;
            cmd.Connection = conn;

            //Open database connection
            conn.Open();
            //Execure delete mark command
            cmd.ExecuteNonQuery();

            // Changing only the text keeps the @rollNo parameter that is already bound, and the
            // second statement runs on the same open connection.
            cmd.CommandText = "DELETE FROM dbo.StuRec WHERE RollNo = @rollNo";
            //Execute delete student record command
            cmd.ExecuteNonQuery();
            conn.Close();
            cmd.Dispose();
            }

    }
}
