/*
 * Reports a user's wallet, deposit and winning amounts, each held as an exact decimal.
 */
using System;
using System.Web;

namespace WebService
{
    public class WalletBalance
    {
        public int DataId { get; set; }
        public Int64 UserId { get; set; }
        public decimal  WalletAmount { get; set; }
        public decimal  DepositAmount { get; set; }
        public decimal WinningAmount { get; set; }

    }
}
