/*
 * Holds one coin row; CoinId is 64-bit and CoinPrice is kept as text, not a number.
 */
using System;
using System.Web;

namespace WebService
{
    public class Coin
    {
        public int DataId { get; set; }
        public Int64 CoinId { get; set; }
        public string CoinName { get; set; }
        public string CoinPrice { get; set; }

    }
}
