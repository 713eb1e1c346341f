/*
 * Defines page identifiers, a two-level resolution setting, device manufacturers and the kinds of
 * barcode events.
 */
namespace IMSClient
{
    public enum EN_PAGE
    {
        /// <summary>
        /// NULL is zero, so a default EN_PAGE value means no page.
        /// </summary>
        NULL = 0,
        ARRDEP,
        DIRARR,
        HOME,
        LOGIN,
        PIATDTL,
        SETTINGS,
        TRAVEL
    }

    public enum EN_RESOLUTION
    {
        /// <summary>
        /// HIGH is the zero value, so a default EN_RESOLUTION value is HIGH.
        /// </summary>
        HIGH = 0,
        LOW,
    }

    public enum EN_MANUFACTORER
    {
        /// <summary>
        /// Zero value again, so a default EN_MANUFACTORER value means none.
        /// </summary>
        NULL = 0,
        ZEBRA,
        HONEYWELL,
        ARCHOS,
        ALPS,
        OPTICON
    }

}

namespace IMSClient.BarcodeReaders
{
    public enum EN_BC_EVENTS
    {
        CHECKIN_DOC,
        OUT_DOC,
        SETPRINTER,
        UDC,
        BARCODE,
        POSTAZIONE,
        EAN128
    }
}
