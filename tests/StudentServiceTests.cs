/*
 * Runs each service operation against the live service on port 8082, through a WCF REST channel
 * built from IStudent. Marks are read back through the JSON endpoint of StudentWebService.asmx,
 * and one test counts rows in the database directly. Insert and GetStudentDetail are shared with
 * PortalTests. Each test inserts its own students, so the tests rely on one running database
 * rather than on a fixed starting state.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web.Script.Serialization;
using Lanlavio.Interface;
using Xunit;

// The tests share one database, and some count on the RollNo that comes next.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lanlavio.Tests
{
    /// <summary>
    /// Runs against the service, its database and the portal as start.sh starts them.
    /// </summary>
    public class StudentServiceTests
    {
        public const string Service = "http://127.0.0.1:8082/";

        /// <summary>
        /// A single channel for all tests: WebChannelFactory turns each IStudent call into the GET
        /// or POST its attributes describe, under Student.svc.
        /// </summary>
        internal static readonly IStudent student = new WebChannelFactory<IStudent>(new WebHttpBinding(), new Uri(Service + "Student.svc")).CreateChannel();

        /// <summary>
        /// InsertMark is sent only when a mark is given, so Insert("Nan") leaves that student
        /// without a mark.
        /// </summary>
        internal static int Insert(string name, int? mark = null)
        {
            int rollNo = student.InsertStudent(new StudentRecord { Name = name });
            if (mark.HasValue)
                student.InsertMark(new StudentMark { RollNo = rollNo, Mark = mark.Value });
            return rollNo;
        }

        internal static StudentMark GetStudentDetail(int rollNo)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // The body names the ASMX method's parameter, stu, and gives it a RollNo alone, as
                // in {"stu":{"RollNo":12}}.
                string json = client.UploadString(Service + "StudentWebService.asmx/GetStudentDetail", "{\"stu\":{\"RollNo\":" + rollNo + "}}");
                // ASP.NET script services wrap a JSON answer in a "d" property, so the mark object
                // is taken from under that key.
                return new JavaScriptSerializer().Deserialize<Dictionary<string, StudentMark>>(json)["d"];
            }
        }

        [Fact]
        public void GetStudentsListsEachStudentByNameWithItsRollNo()
        {
            int rollNo = Insert("Ann");
            Assert.Contains(student.GetStudents(), item => item.Text == "Ann" && item.Value == rollNo.ToString());
        }

        [Fact]
        public void InsertStudentReturnsTheNewRollNo()
        {
            int first = Insert("Bob");
            // The second insert must receive the next RollNo; for example, first = 12 expects 13.
            // This only holds while no other insert runs in between.
            Assert.Equal(first + 1, Insert("Bob"));
        }

        [Fact]
        public void UpdateStudentRenames()
        {
            int rollNo = Insert("Cid");
            student.UpdateStudent(new StudentRecord { RollNo = rollNo, Name = "Cyd" });
            Assert.Contains(student.GetStudents(), item => item.Text == "Cyd" && item.Value == rollNo.ToString());
        }

        [Fact]
        public void InsertMarkGivesTheStudentAMark()
        {
            Assert.Equal(70, GetStudentDetail(Insert("Dee", 70)).Mark);
        }

        [Fact]
        public void UpdateMarksChangesTheMark()
        {
            int rollNo = Insert("Eve", 70);
            student.UpdateMarks(new StudentMark { RollNo = rollNo, Mark = 85 });
            Assert.Equal(85, GetStudentDetail(rollNo).Mark);
        }

        [Fact]
        public void GetStudentDetailAnswersTheMarkOfThatRollNoAlone()
        {
            // Two marked students are inserted so that a lookup ignoring its RollNo would return
            // the wrong mark for at least one of them.
            int first = Insert("Fay", 60), second = Insert("Gus", 90);
            StudentMark detail = GetStudentDetail(second);
            Assert.Equal(second, detail.RollNo);
            Assert.Equal(90, detail.Mark);
            Assert.Equal(60, GetStudentDetail(first).Mark);
        }

        [Fact]
        public void GetStudentDetailAnswersMarkZeroForAStudentWithoutAMark()
        {
            // A student without any mark is still answered, with Mark 0.
            Assert.Equal(0, GetStudentDetail(Insert("Nan")).Mark);
        }

        [Fact]
        public void DeleteStudentRemovesTheStudentAndTheMarks()
        {
            int rollNo = Insert("Hal", 50);
            student.DeleteStudent(new StudentRecord { RollNo = rollNo });
            Assert.DoesNotContain(student.GetStudents(), item => item.Value == rollNo.ToString());
            // No service call lists marks, so this test queries the StuMark table directly over
            // SQL on port 14330.
            using (var connection = new SqlConnection("Data Source=127.0.0.1,14330;User ID=lanlavio;Password=lanlavio"))
            {
                var command = new SqlCommand("SELECT COUNT(*) FROM dbo.StuMark WHERE RollNo = @rollNo", connection);
                command.Parameters.AddWithValue("@rollNo", rollNo);
                connection.Open();
                // COUNT(*) is converted to Int64 so that the comparison with 0L holds whichever
                // integer type the server returns.
                Assert.Equal(0L, Convert.ToInt64(command.ExecuteScalar()));
            }
        }
    }
}
