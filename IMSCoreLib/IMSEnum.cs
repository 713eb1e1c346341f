/*
 * Enumerations shared by the models and requests: document, travel, mandante and label states,
 * arrival or departure direction, and support, label and print choices. Every enum except
 * EN_PRINT_SUP_CHOICE lists NULL first, so its default value is NULL. EN_PRINT_SUP_CHOICE starts
 * with NONE instead.
 */
namespace IMSCoreLib
{
    public enum EN_DOC_STATE
    {
        NULL,
        DACON,
        CON,
        BLO
    }

    public enum EN_ARRDEP
    {
        NULL,
        ARR,
        DEP
    }

    public enum EN_SUP_TYPE
    {
        NULL
        ,
        EURO
        ,
        COLLO
        ,
        STBIN
        ,
        CESTONE
        ,
        PEDANA
        ,
        ROLL
    }

    public enum EN_LABEL_TYPE
    {
        NULL
        ,
        BCSUP
        ,
        BCSUPCL
    }

    /// <summary>
    /// Documento viaggio
    /// </summary>
    public enum EN_TRAVELROW_STATE
    {
        NULL,
        DACON,
        CON,
        BLO
    }
    /// <summary>
    /// Same members as EN_TRAVELROW_STATE plus PRO. TravelDocModel.StateVia parses into this enum,
    /// while State parses row states into EN_TRAVELROW_STATE.
    /// </summary>
    public enum EN_TRAVEL_STATE
    {
        NULL,
        DACON,
        CON,
        BLO,
        PRO
    }

    public enum EN_MANDOC_STATE
    {
        NULL,
        DACON,
        CON,
        BLO
    }
    public enum EN_MAN_STATE
    {
        NULL,
        DACON,
        CON,
        BLO,
    }

    public enum EN_LABEL_STATE
    {
        NULL,
        CON
    }
    public enum EN_PRINT_SUP_CHOICE
    {
        NONE,
        OK_ALL,
        OK_NOCOLLI
    }

    public enum EN_DOC_TYPE
    {
        NULL,
        IN,
        OUT
    }

    public enum EN_ETI_TYPE
    {
        NULL
        ,
        E10x8
        ,
        E8x12
        ,
        E10x12
        ,
        E7x3
        ,
        E5x10
        ,
        E7x7
    }
}
