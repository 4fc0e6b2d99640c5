/*
 * Request for a home visit with a type code, a message and a mobile number.
 */
using System;

namespace SyveRio.Shared
{
    public class HomeVisitModel
    {
        public int Type { get; set; }
        public string Message { get; set; }
        public string MobileNo { get; set; }
    }
}
