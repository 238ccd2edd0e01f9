/*
 * Links a user to a note by NotesId and UserId, with the user's own note text and an integer
 * bookmark flag.
 */
using System;
using System.Web;

namespace WebService
{
    public class UserNotes
    {
        public Int32 DataId { get; set; }
        public Int32 UserNotesId { get; set; }
        public Int32 NotesId { get; set; }
        public Int32 UserId { get; set; }
        public string NotesDescription { get; set; }
        public Int32 IsBookMark { get; set; }
    }
}
