/*
 * Lists the possible results of confirming a label and the printer protocols; each defaults to its
 * zero value, NOT_CONFIRMED or NONE.
 */
namespace IMSClient.Managers
{
    public enum EN_CONFIRM_RESPONSE
    {
        NOT_CONFIRMED = 0,
        LABEL_CONFIRMED,
        LABEL_DOC_CONFIRMED,
        LABEL_CONFIRMED_DOC_NOT_CONFIRMED,
        LABEL_ALREADY_CONFIRMED
    }

    public enum EN_PRT_PROT
    {
        NONE = 0,
        DP,
        ZPL,
        TXTBC
    }
}
