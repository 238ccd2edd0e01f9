/*
 * Maps a numeric DescriptionId to its DescriptionName text, alongside DataId.
 */
using System.Web;

namespace WebService
{
    public class Description
    {
        public int DataId { get; set; }
        public int DescriptionId { get; set; }
        public string DescriptionName { get; set; }
       
    }
}
