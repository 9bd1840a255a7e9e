/*
 * Pairs a student's roll number with a name as a data contract, so DataContractSerializer writes
 * both values.
 */
using System.Web;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Lanlavio.Interface
{
    [DataContract]
    public class StudentRecord
    {

        /// <summary>
        /// RollNo defaults to 0 and Name to null until set.
        /// </summary>
        private int _RollNo;
        private string _Name;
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
        /// <summary>
        /// Setting Name to null or an empty string is allowed, because the setter does no checks.
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
    }
}
