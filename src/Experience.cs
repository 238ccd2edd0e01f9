using System;
using System.Web;

namespace WebService
{
    /// <summary>
    /// One experience row of a user; IsCurrent is the stored flag as text.
    /// </summary>
    public class Experience
    {
        public int DataId { get; set; }
        public int ExperienceId { get; set; }
        public string CompanyName { get; set; }
        public string Location { get; set; }
        public string Position { get; set; }
        public string StartYear { get; set; }
        public string EndYear { get; set; }
        public string IsCurrent { get; set; }
    }
}
