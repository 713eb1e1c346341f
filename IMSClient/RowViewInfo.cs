/*
 * Display row for one travel: its plate with the previous and next plates, the route ends, the
 * support quantities and start/end flags, plus a derived total of supports.
 */
using System.Collections.Generic;
using System.Linq;
using IMSCoreLib.Models;

namespace IMSClient
{
    public class RowViewInfo
    {
        public long IDViaggio { get; set; }
        public string Targa { get; set; }
        public string TargaPrec { get; set; }
        public string TargaSuc { get; set;}
        public string From { get; set; }
        public string To { get; set; }
        public List<QtaSupporti> Qta { get; set; } = new List<QtaSupporti>();
        public bool IsStart { get; set; }
        public bool IsEnd { get; set; }
        public int TotSupporti
        {
            get
            {
                // Qta starts as an empty list, but the setter can assign null, in which case the
                // total is 0.
                if (Qta is null)
                    return 0;

                // Adds TotSupportiNoColli across the entries; for example, entries of 3 and 5 give
                // 8.
                return Qta.Sum(q => q.TotSupportiNoColli);
            }
        }
    }
}
