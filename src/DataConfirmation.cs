using System;
using System.Web;

namespace WebService
{
    /// <summary>
    /// Envelope of every answer: the data id, the error fields and the object that the method returns.
    /// </summary>
    public class DataConfirmation
    {
        public int DataId { get; set; }
        public bool IsError { get; set; }
        public int ErrorNumber { get; set; }
        public string Error { get; set; }
        public object DataConfirm_DataObject { get; set; }
    }
}
