/*
 * Plain property bag with no logic; a freshly queued verification mail comes back with EmailStatus
 * 0, and both dates are held as text.
 */
using System;
using System.Web;

namespace WebService.Domain
{
    /// <summary>
    /// One mail queued for sending.
    /// </summary>
    public class EmailSchedule
    {
        public int DataId { get; set; }
        public int EmailScheduleId { get; set; }
        public string EmailId { get; set; }
        public string Subject { get; set; }
        public string EmailMessage { get; set; }
        public int EmailStatus { get; set; }
        public string EmailSentOn { get; set; }
        public string ScheduleDate { get; set; }
    }
}
