/*
 * Plain data holder with nine string properties, each backed by a private field and read or
 * written as is, with no checks or conversion. Every value, times included, is kept as text, so
 * formatting and parsing are left to the code that fills or reads these objects.
 */
namespace Seal.SoftDog.Model
{
    public class DisposableLHistoryModel
    {
        private string signetId;
        private string signetContent;
        private string signetTypeName;
        private string signetSpecification;
        private string departmentName;
        private string billTypeName;
        /// <summary>
        /// The due and creation times are strings, not DateTime, so no date parsing or validation
        /// happens here; null and any text format are stored as given.
        /// </summary>
        private string dueTime;
        private string comment;
        private string createTime;

        /// <summary>
        /// Getter and setter pass the value straight through, so a null that is set reads back as
        /// null.
        /// </summary>
        public string SignetId
        {
            get
            {
                return signetId;
            }
            set
            {
                signetId = value;
            }
        }

        public string SignetContent
        {
            get
            {
                return signetContent;
            }
            set
            {
                signetContent = value;
            }
        }

        public string SignetTypeName
        {
            get
            {
                return signetTypeName;
            }
            set
            {
                signetTypeName = value;
            }
        }

        public string SignetSpecification
        {
            get
            {
                return signetSpecification;
            }
            set
            {
                signetSpecification = value;
            }
        }

        public string DepartmentName
        {
            get
            {
                return departmentName;
            }
            set
            {
                departmentName = value;
            }
        }

        public string BillTypeName
        {
            get
            {
                return billTypeName;
            }
            set
            {
                billTypeName = value;
            }
        }

        public string DueTime
        {
            get
            {
                return dueTime;
            }
            set
            {
                dueTime = value;
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        public string CreateTime
        {
            get
            {
                return createTime;
            }
            set
            {
                createTime = value;
            }
        }
    }
}
