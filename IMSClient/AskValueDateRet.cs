/*
 * Pairs an untyped value with an optional date.
 */
using System;

namespace IMSClient
{
    public class AskValueDateRet
    {
        public object Value { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// Recomputed from Date on every read, never stored.
        /// </summary>
        public int? DateInt => Date.ToDBIntN();
    }
}
