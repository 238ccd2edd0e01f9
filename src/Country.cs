/*
 * Pairs a numeric CountryId with its CountryName, plus a DataId field.
 */
using System.Web;

namespace WebService
{
    public class Country
    {
        public int DataId { get; set; }
        public int CountryId { get; set; }
        public string CountryName { get; set; }
    }
}
