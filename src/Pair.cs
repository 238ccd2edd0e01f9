/*
 * Describes a pair with its creator and request status; pairUser is an untyped object holding
 * whatever the caller assigns.
 */
using System;
using System.Web;

namespace WebService
{
    public class Pair
    {
        public Int64 DataId { get; set; }
        public Int64 PairId { get; set; }
        public string PairName { get; set; }
        public Int32 CreatedBy { get; set; }
        public Int32 RequestStatus { get; set; }

        public Object pairUser { get; set; }
    }
}
