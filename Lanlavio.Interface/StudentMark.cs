/*
 * Carries a student's roll number and mark as a data contract, so DataContractSerializer writes
 * both integers.
 */
using System.Web;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
namespace Lanlavio.Interface
{
    /// <summary>
    /// Only the DataMember properties are serialized; the private backing fields without that
    /// attribute are not.
    /// </summary>
    [DataContract]
    public class StudentMark
    {
        private int _RollNo;
        private int _Mark;
        /// <summary>
        /// An unset roll number or mark stays 0.
        /// </summary>
        [DataMember]
        public int RollNo
        {
            get
            {
                return this._RollNo;
            }
            set
            {
                this._RollNo = value;
            }
        }
        [DataMember]
        public int Mark
        {
            get
            {
                return this._Mark;
            }
            set
            {
                this._Mark = value;
            }
        }
    }
}
