/*
 * Records one proof document for a user: the ProofId, front and back image strings, and an integer
 * Status.
 */
using System;
using System.Web;

namespace WebService
{
    public class UserProof
    {
        public int DataId { get; set; }

        public Int64 UserProofId { get; set; }

        public Int64 UserId { get; set; }

        public Int32 ProofId { get; set; }

        public string FrontImage { get; set; }

        public string BackImage { get; set; }

        public Int32 Status { get; set; }

        
    }
}
