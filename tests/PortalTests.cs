/*
 * Drives the portal page on port 8081 as a browser does: each test GETs the page, copies its
 * hidden form fields, fills in the student drop-down, the two text boxes and one button, and posts
 * the form back. It then checks the returned HTML, or it checks the service's list or the ASMX
 * detail call through the helpers imported from StudentServiceTests.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Lanlavio.Tests.StudentServiceTests;

namespace Lanlavio.Tests
{
    /// <summary>
    /// Clicks each button of the portal page as a browser does: GET the page, post the form back.
    /// </summary>
    public class PortalTests
    {
        private static string Click(string button, int rollNo, string name = "", string marks = "")
        {
            using (var client = new WebClient())
            {
                string page = client.DownloadString("http://127.0.0.1:8081/Default.aspx");
                var form = new NameValueCollection();
                // The hidden fields, such as ASP.NET view state, go back HTML-decoded. The pattern
                // only matches inputs whose attributes are written in the order type, name, id,
                // value.
                foreach (Match field in Regex.Matches(page, "type=\"hidden\" name=\"(\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                    form[field.Groups[1].Value] = WebUtility.HtmlDecode(field.Groups[2].Value);
                form["ctl00$MainContent$ddlStudents"] = rollNo.ToString();
                form["ctl00$MainContent$txtName"] = name;
                form["ctl00$MainContent$txtMarks"] = marks;
                // The clicked button is recognised by its name being among the posted fields; the
                // value is simply the button's id.
                form["ctl00$MainContent$" + button] = button;
                return Encoding.UTF8.GetString(client.UploadValues("http://127.0.0.1:8081/Default.aspx", form));
            }
        }

        [Fact]
        public void InsertAddsTheStudentToTheList()
        {
            // Insert posts -1 as the selected student. The new RollNo is then read from the option
            // labelled Ivy in the answered page, so value="7">Ivy< gives "7".
            string page = Click("btnInsert", -1, "Ivy");
            string rollNo = Regex.Match(page, "value=\"(\\d+)\">Ivy<").Groups[1].Value;
            Assert.Contains("Inserted student " + rollNo, page);
            Assert.Contains(student.GetStudents(), item => item.Text == "Ivy" && item.Value == rollNo);
        }

        [Fact]
        public void ModifyRenamesTheSelectedStudent()
        {
            int rollNo = Insert("Jay");
            Assert.Contains("value=\"" + rollNo + "\">Jon<", Click("btnModify", rollNo, "Jon"));
            Assert.Contains(student.GetStudents(), item => item.Text == "Jon" && item.Value == rollNo.ToString());
        }

        [Fact]
        public void DeleteRemovesTheSelectedStudent()
        {
            int rollNo = Insert("Kim");
            Assert.DoesNotContain("value=\"" + rollNo + "\"", Click("btnDelete", rollNo));
            Assert.DoesNotContain(student.GetStudents(), item => item.Value == rollNo.ToString());
        }

        [Fact]
        public void AddGivesTheSelectedStudentAMark()
        {
            int rollNo = Insert("Lou");
            // The returned page is not checked; the mark is read back through the ASMX detail call
            // instead.
            Click("btnAdd", rollNo, marks: "75");
            Assert.Equal(75, GetStudentDetail(rollNo).Mark);
        }

        [Fact]
        public void SaveChangesTheMarkOfTheSelectedStudent()
        {
            int rollNo = Insert("Max", 75);
            Click("btnSave", rollNo, marks: "95");
            Assert.Equal(95, GetStudentDetail(rollNo).Mark);
        }
    }
}
