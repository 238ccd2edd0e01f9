/*
 * Describes one note with its category, text and price; PriceFlag and IsBookMark are integer
 * flags, and Price is text.
 */
using System;
using System.Web;

namespace WebService
{
    public class Notes
    {
        public Int32 DataId { get; set; }
        public Int32 NotesId { get; set; }
        public Int32 Category { get; set; }
        public string Description { get; set; }
        public Int32 PriceFlag { get; set; }
        public Int32  IsBookMark { get; set; }
        public string Price { get; set; }
    }
}
