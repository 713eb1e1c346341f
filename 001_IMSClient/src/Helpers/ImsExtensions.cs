using DalraRel;

namespace IMSClient.Helpers
{
    /// <summary>
    /// Maps enum values between IMSCoreLib and DalraRel, which define parallel enums.
    /// </summary>
    public static class ImsExtensions
    {
        public static DalraRel.EN_ETI_TYPE GetRenveviaEtiType(this IMSCoreLib.EN_ETI_TYPE etiType)
        {
            switch (etiType)
            {
                case IMSCoreLib.EN_ETI_TYPE.ARTICOLO_4_RIGHE:
                    return DalraRel.EN_ETI_TYPE.ARTICOLO_4_RIGHE;
                case IMSCoreLib.EN_ETI_TYPE.UDC:
                    return DalraRel.EN_ETI_TYPE.UDC;
                case IMSCoreLib.EN_ETI_TYPE.UDC_ALFA:
                    return DalraRel.EN_ETI_TYPE.UDC_ALFA;
                case IMSCoreLib.EN_ETI_TYPE.UDC_ARTICOLO:
                    return DalraRel.EN_ETI_TYPE.UDC_ARTICOLO;
                case IMSCoreLib.EN_ETI_TYPE.VAS13X13:
                    return DalraRel.EN_ETI_TYPE.VAS13X13;
                // Any value without a counterpart falls back to NONE rather than throwing.
                default:
                    return DalraRel.EN_ETI_TYPE.NONE;
            }
        }

        public static DalraRel.EN_ARRDEP GetRenveviaARRDEP(this IMSCoreLib.EN_ARRDEP arrdep)
        {
            switch (arrdep)
            {
                case IMSCoreLib.EN_ARRDEP.Arrival:
                    return DalraRel.EN_ARRDEP.Arrival;
                case IMSCoreLib.EN_ARRDEP.Departure:
                    return DalraRel.EN_ARRDEP.Departure;
                default:
                    return DalraRel.EN_ARRDEP.None;
            }
        }

        public static IMSCoreLib.EN_LABEL_STATE GetImsLblState(this DalraRel.EN_LABEL_STATE state)
        {
            // Every state other than ATTACHED maps to FREE.
            if (state == EN_LABEL_STATE.ATTACHED)
            {
                return IMSCoreLib.EN_LABEL_STATE.ATTACHED;
            }
            else
            {
                return IMSCoreLib.EN_LABEL_STATE.FREE;
            }
        }
    }
}
