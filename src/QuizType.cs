/*
 * Describes one quiz type; the price, the winning price and the interval seconds are all kept as
 * strings, not numbers.
 */
using System.Web;

namespace WebService
{
    public class QuizType
    {
        public int DataId { get; set; }
        public int QuizTypeId { get; set; }
        public string QuizTypeName { get; set; }
        public string QuizPrice { get; set; }
        public string QuizWinningPrice { get; set; }
        public string IntervalSecond { get; set; }
    }
}
