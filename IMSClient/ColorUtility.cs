/*
 * Holds the app's color palette as public static hex strings that other code can read or overwrite
 * at run time, plus a lookup meant to pick a color for a document type.
 */
using IMSCoreLib;

namespace IMSClient
{
    public static class ColorUtility
    {
        public static string PrimaryColorHex = "#0a3c51";
        public static string PrimarySubColorHex = "#B0CAD7";
        public static string PrimaryColorBlackHex = "#0a3c51";
        public static string SecondaryColorHex = "#88c7c7c7";
        public static string PrimaryTextColorHex = "#000000";
        public static string SecondaryTextColorHex = "#000000";
        public static string BackgroundColorHexString = "#9EC0C4";
        public static string DocHeadBackgroundColorHexString = "#FFFDEF";
        public static string DetailItemColorHexString = "#480060";
        public static string DetailValueColorHexString = "#000C60";
        public static string AziHeadBackgroundColorHexString = "#00E2EEF4";
        public static string BottomBarBackgroundColorHexString = "#779A9E";
        public static string PopUpAskBorderColorHexString = "#FFA715";
        public static string PopUpAskBackgroundColorHexString = "#FFFFFF";
        public static string ENTRY_BackgroundColorHexString = "#E3F3E7";
        public static string ConfirmHex = "#7CD78B";
        public static string UndoHex = "#E75959";
        /// <summary>
        /// Returns PrimaryColorHex whatever docType is passed, so every document type gets the same
        /// color, and overwriting PrimaryColorHex at run time changes what this returns.
        /// </summary>
        public static string GetColor(EN_DOC_TYPE docType)
        {
            return PrimaryColorHex;
        }

    }
}
