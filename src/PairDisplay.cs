/*
 * Has the same fields as Pair but no pairUser object, so only the pair's own data is carried.
 */
using System;
using System.Web;

namespace WebService
{
   public class PairDisplay
    {
        public Int64 DataId { get; set; }
        public Int64 PairId { get; set; }
        public string PairName { get; set; }
        public Int32 CreatedBy { get; set; }
        public Int32 RequestStatus { get; set; }
    }
}
