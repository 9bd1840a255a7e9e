using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web.UI.WebControls;

namespace Lanlavio.Interface
{
    /// <summary>
    /// The WCF REST contract of the student service: GetStudents is a GET, the changes are POSTs
    /// of the record, each at the operation's name under Student.svc. The UriTemplate keeps Mono's
    /// client from putting the record in the query string; the void operations answer a wrapper
    /// element, since Mono's ASP.NET host fails on an empty reply.
    /// </summary>
    [ServiceContract]
    public interface IStudent
    {
        [OperationContract]
        [WebGet]
        List<ListItem> GetStudents();

        [OperationContract]
        [WebInvoke(UriTemplate = "InsertStudent")]
        int InsertStudent(StudentRecord stuRec);

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateStudent", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        void UpdateStudent(StudentRecord stuRec);

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateMarks", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        void UpdateMarks(StudentMark stuMark);

        [OperationContract]
        [WebInvoke(UriTemplate = "InsertMark", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        void InsertMark(StudentMark stuMark);

        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteStudent", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        void DeleteStudent(StudentRecord stuRec);
    }
}
