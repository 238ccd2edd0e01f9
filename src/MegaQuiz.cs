/*
 * Describes mega quiz listings. MegaQuiz groups a Category with upcoming and completed entries,
 * and those two entry types carry the same fields. MegaQuizWinner holds one prize line.
 */
using System;
using System.Web;

namespace WebService
{
    public class MegaQuiz
    {
        public Int64 Category { get; set; }

        /// <summary>
        /// Typed as Object, so any value can be stored here, such as a single entry or a
        /// collection; nothing in this type constrains it.
        /// </summary>
        public Object UpcomingMegaQuiz { get; set; }
        public Object CompletedMegaQuiz { get; set; }
       
    }
    public class UpcomingMegaQuiz
    {
        public Int64 DataId { get; set; }


        public Int64 MegaQuizId { get; set; }
        public string MegaQuizName { get; set; }
        public string StartDate { get; set; }
        public string StartTime { get; set; }
        public string Rules { get; set; }
        public string QuizType { get; set; }
        public string WinningAmount { get; set; }
        /// <summary>
        /// EntryFee is a decimal while WinningAmount and TotalWinner are strings, so only the fee
        /// is numeric in this type.
        /// </summary>
        public decimal EntryFee { get; set; }
        public string TotalWinner { get; set; }
        public Int32 IsActive { get; set; }
    }
    public class CompletedMegaQuiz
    {
        public Int64 DataId { get; set; }


        public Int64 MegaQuizId { get; set; }
        public string MegaQuizName { get; set; }
        public string StartDate { get; set; }
        public string StartTime { get; set; }
        public string Rules { get; set; }
        public string QuizType { get; set; }
        public string WinningAmount { get; set; }
        public decimal EntryFee { get; set; }
        public string TotalWinner { get; set; }
        public Int32 IsActive { get; set; }
    }
    public class MegaQuizWinner
    {
        public Int64 DataId { get; set; }


        public Int64 MegaQuizWinnerId { get; set; }
        public string WinnerPriceId { get; set; }
        public decimal WinnerPrice { get; set; }
    }
}
