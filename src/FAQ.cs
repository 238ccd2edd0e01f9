using System;
using System.Web;

namespace WebService.Domain
{
    /// <summary>
    /// One question and its answer.
    /// </summary>
    public class FAQ
    {
        public int DataId { get; set; }
        public int FAQId { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
