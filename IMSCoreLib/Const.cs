/*
 * Holds shared constants: the separator that LabelModel uses to split label IDs, and default ZPL
 * label programs keyed by EN_ETI_TYPE. Each template is a ZPL program running from ^XA to ^XZ,
 * with field tokens written as $NAME#, such as $BARCODE# and $TOTSUPPORTI#. The E7x3 entry of each
 * map is an empty string.
 */
using System.Collections.Generic;

namespace IMSCoreLib
{
    public static class Const
    {
        /// <summary>
        /// LabelModel.GetIDRiferimento and GetIdxSupporto split on this character and accept only
        /// IDs that contain it exactly once, so changing it changes which labels parse.
        /// </summary>
        public static char IDLABELSEP = '.';
        public static readonly Dictionary<EN_ETI_TYPE, string> Default_Trv_templates_ZPL = new Dictionary<EN_ETI_TYPE, string>
        {{EN_ETI_TYPE.E10x8, "^XA\r\n^FO170,40\r\n^BY3,2\r\n^BCN,100,N,N,N\r\n^FD$BARCODE#^FS\r\n\r\n^CF0,30\r\n^FO0,160\r\n^FB800,1,0,C\r\n^FD$BARCODE#^FS\r\n\r\n^CF0,40\r\n^FO520,150\r\n^FD[$IDRIF3#]^FS\r\n^CF0,30\r\n\r\n\r\n^FO20,220\r\n^FDCLIENTE:^FS\r\n^FO150,220\r\n^FD$CLIENTE#^FS\r\n^FO150,250\r\n^FD$CLIENTE2#^FS\r\n\r\n^FO20,310\r\n^FDCAR.INIZ:^FS\r\n^FO150,310\r\n^FD$CARINIZIALE#^FS\r\n^FO150,340\r\n^FD$CARINIZIALE2#^FS\r\n\r\n\r\n^FO20,400\r\n^FDDES.FIN:^FS\r\n^FO150,400\r\n//^TB,600,120\r\n^FD$DESFINALE#^FS\r\n^FO150,430\r\n^FD$DESFINALE2#^FS\r\n\r\n\r\n^FO20,490\r\n^FDDATA SCARICO:^FS\r\n^CF0,35\r\n^FO220,486\r\n^FD$DATASCA#^FS\r\n\r\n\r\n\r\n^FO150,550\r\n^CF0,50\r\n^TB,630,120\r\n^FD$SUPPORTO#^FS\r\n\r\n\r\n^CF0,50\r\n^FO500,560\r\n^FDTOT:^FS\r\n\r\n^FO600,560\r\n^FD$TOTSUPPORTI#^FS\r\n\r\n\r\n^XZ" },
         {EN_ETI_TYPE.E7x3, ""}
        };
        /// <summary>
        /// Same layout as the public map's E10x8 template, except in two places. The destination
        /// line prints DES: with $SCAR# and $SCAR2#, and the date caption reads DATA CONSEGNA with
        /// its value moved to x=250.
        /// </summary>
        private static readonly Dictionary<EN_ETI_TYPE, string> Default_Piat_templates_ZPL = new Dictionary<EN_ETI_TYPE, string>
        {{EN_ETI_TYPE.E10x8, "^XA\r\n^FO170,40\r\n^BY3,2\r\n^BCN,100,N,N,N\r\n^FD$BARCODE#^FS\r\n\r\n^CF0,30\r\n^FO0,160\r\n^FB800,1,0,C\r\n^FD$BARCODE#^FS\r\n\r\n^CF0,40\r\n^FO520,150\r\n^FD[$IDRIF3#]^FS\r\n^CF0,30\r\n\r\n\r\n^FO20,220\r\n^FDCLIENTE:^FS\r\n^FO150,220\r\n^FD$CLIENTE#^FS\r\n^FO150,250\r\n^FD$CLIENTE2#^FS\r\n\r\n^FO20,310\r\n^FDCAR.INIZ:^FS\r\n^FO150,310\r\n^FD$CARINIZIALE#^FS\r\n^FO150,340\r\n^FD$CARINIZIALE2#^FS\r\n\r\n\r\n^FO20,400\r\n^FDDES:^FS\r\n^FO150,400\r\n^FD$SCAR#^FS\r\n^FO150,430\r\n^FD$SCAR2#^FS\r\n\r\n\r\n^FO20,490\r\n^FDDATA CONSEGNA:^FS\r\n^CF0,35\r\n^FO250,486\r\n^FD$DATASCA#^FS\r\n\r\n\r\n\r\n^FO150,550\r\n^CF0,50\r\n^TB,630,120\r\n^FD$SUPPORTO#^FS\r\n\r\n\r\n^CF0,50\r\n^FO500,560\r\n^FDTOT:^FS\r\n\r\n^FO600,560\r\n^FD$TOTSUPPORTI#^FS\r\n\r\n\r\n^XZ" },
         {EN_ETI_TYPE.E7x3, ""}
        };
    }
}
