using System;
using System.Web;

namespace WebService
{
    /// <summary>
    /// Type of DataCounts on the location models; nothing fills or reads it.
    /// </summary>
    public class Count
    {
    }
}
