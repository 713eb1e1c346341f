/*
 * Label data as read from database rows and as tracked by state. GetLabel builds a label from a
 * DataRow by column name, and LabelBaseModel derives short suffixes of IDRif and a support type
 * from c1. LabelState and LabelStateExt carry one label's state, the latter with IDMag, direction,
 * time and support type.
 */
using System.Data;

namespace DalraRel
{
    public class BLSupLabel
    {
        public string Label;
        public long IDRif;
        public int SupIdx;
        public bool Success;
        public string ErrorMessage;
    }

    public class LabelBaseModel
    {
        public string IDLabel { get; set; }
        public string IDRif { get; set; }
        /// <summary>
        /// Returns the last three characters only when IDRif is longer than three, so "12345" gives
        /// "345" while "123", blank or null give null. IDRif2 follows the same rule with two
        /// characters.
        /// </summary>
        public string IDRif3 { get { return string.IsNullOrWhiteSpace(IDRif) || IDRif.Length <= 3 ? null : IDRif.Substring(IDRif.Length - 3); } }
        public string IDRif2 { get { return string.IsNullOrWhiteSpace(IDRif) || IDRif.Length <= 2 ? null : IDRif.Substring(IDRif.Length - 2); } }
        public EN_LABEL_TYPE LabelType { get; set; }
        public int Counter { get; set; }

        public string c1 { get; set; }

        public string c2 { get; set; }

        public string c3 { get; set; }

        public int? n1 { get; set; }

        public int? n2 { get; set; }

        public int? n3 { get; set; }

        /// <summary>
        /// A null c1 maps straight to EN_SUP_TYPE.NULL; otherwise the text goes through ToEnum with
        /// EN_SUP_TYPE.NULL passed as the fallback.
        /// </summary>
        public EN_SUP_TYPE SupType { get { return c1 == null ? EN_SUP_TYPE.NULL : c1.ToEnum<EN_SUP_TYPE>(EN_SUP_TYPE.NULL) ; } }
    }

    public class LabelModel : LabelBaseModel
    {
        public int TotLabels { get; set; }
        public int TotLabelsCon { get; set; }

        /// <summary>
        /// A null row gives null. The row must have every named column, since DataRow's string
        /// indexer throws ArgumentException for an unknown one. Both totals start at 0 and are not
        /// read from the row.
        /// </summary>
        public static LabelModel GetLabel(DataRow row)
        {
            if (row == null)
            {
                return null;
            }
            return new LabelModel
            {
                IDLabel = row["IDLabel"].ToStringTrim(),
                IDRif = row["IDRif"].ToStringTrim(),
                LabelType = row["type"].ToStringTrim().ToEnum<EN_LABEL_TYPE>(EN_LABEL_TYPE.NULL),
                Counter = row["counter"].ToInt(true),
                TotLabels = 0,
                TotLabelsCon = 0,
                c1 = row["c1"].ToStringTrim(),
                c2 = row["c2"].ToStringTrim(),
                c3 = row["c3"].ToStringTrim(),
                n1 = row["n1"].ToIntN(true),
                n2 = row["n2"].ToIntN(true),
                n3 = row["n3"].ToIntN(true)
            };
        }
    }

    public class LabelState
    {
        public string IDLabel { get; set; }
        public string IDRif { get; set; }
        public EN_LABEL_STATE State { get; set; }
    }

    public class LabelStateExt : LabelState
    {
        public string IDMag { get; set; }
        public EN_ARRDEP ArrDep { get; set; }
        public int? Data { get; set; }
        public int? Ora { get; set; }
        public EN_SUP_TYPE SupType { get; set; }
    }
}
