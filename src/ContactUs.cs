/*
 * Plain property bag with no logic: the two identifiers are ints, and every other field, including
 * the current-user flag and both dates, is held as text.
 */
using System;
using System.Web;

namespace WebService
{
    /// <summary>
    /// One stored contact form message.
    /// </summary>
    public class ContactUs
    {
        public int DataId { get; set; }
        public int ContactUsId { get; set; }
        public string Name { get; set; }
        public string EmailId { get; set; }
        public string ContactNo { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string IsCurrentUser { get; set; }
        public string CreatedOn { get; set; }
        public string EndDate { get; set; }
    }
}
