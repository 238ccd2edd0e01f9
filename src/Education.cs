using System;
using System.Web;

namespace WebService
{
    /// <summary>
    /// One education row of a user.
    /// </summary>
    public class Education
    {
        public int DataId { get; set; }
        public int EducationId { get; set; }
        public string CollegeName { get; set; }
        public string Degree { get; set; }
        public string StartYear { get; set; }
        public string EndYear { get; set; }
    }
}
