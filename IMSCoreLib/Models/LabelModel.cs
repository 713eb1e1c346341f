/*
 * Splits a label ID made of a reference, a separator and a support index into its two parts, and
 * carries a label's state in LabelStateModel.
 */
using System;

namespace IMSCoreLib.Models
{
    public class LabelModel
    {
        /// <summary>
        /// Returns the part before Const.IDLABELSEP, so "123.4" gives "123". Null or blank input
        /// gives null, as does an ID with no separator or with more than one ("1.2.3" splits into
        /// three parts).
        /// </summary>
        public static string GetIDRiferimento(string idLabel)
        {
            if (String.IsNullOrWhiteSpace(idLabel))
                return null;
            else
            {
                var splt = idLabel.Split(Const.IDLABELSEP);
                if (splt != null && splt.Length == 2)
                    return splt[0];
                else
                    return null;
            }
        }

        /// <summary>
        /// Does the same split as GetIDRiferimento but returns the part after the separator, so
        /// "123.4" gives "4".
        /// </summary>
        public static string GetIdxSupporto(string idLabel)
        {
            if (String.IsNullOrWhiteSpace(idLabel))
                return null;
            else
            {
                var splt = idLabel.Split(Const.IDLABELSEP);
                if (splt != null && splt.Length == 2)
                    return splt[1];
                else
                    return null;
            }
        }

        public LabelModel()
        {
        }
    }

    public class LabelStateModel
    {
        public String IDLabel { get; set; }

        public String IDRif { get; set; }

        public EN_LABEL_STATE State { get; set; }

        public LabelStateModel()
        {
        }
    }
}
