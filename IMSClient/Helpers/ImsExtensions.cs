/*
 * Three extension methods convert enum values between two parallel enum sets. Label size and
 * arrival/departure go from IMSCoreLib to DalraRel, and label state goes from DalraRel to
 * IMSCoreLib. Each method is a standalone switch or comparison with no shared state, so they can
 * be called in any order.
 */
using DalraRel;

namespace IMSClient.Helpers
{
    /// <summary>
    /// Maps enum values between IMSCoreLib and DalraRel, which define parallel enums.
    /// </summary>
    public static class ImsExtensions
    {
        /// <summary>
        /// Cases match by member name, not by numeric value, so a label size added to IMSCoreLib
        /// maps to NULL until a case is added here.
        /// </summary>
        public static DalraRel.EN_ETI_TYPE GetRenveviaEtiType(this IMSCoreLib.EN_ETI_TYPE etiType)
        {
            switch (etiType)
            {
                case IMSCoreLib.EN_ETI_TYPE.E10x8:
                    return DalraRel.EN_ETI_TYPE.E10x8;
                case IMSCoreLib.EN_ETI_TYPE.E8x12:
                    return DalraRel.EN_ETI_TYPE.E8x12;
                case IMSCoreLib.EN_ETI_TYPE.E10x12:
                    return DalraRel.EN_ETI_TYPE.E10x12;
                case IMSCoreLib.EN_ETI_TYPE.E7x3:
                    return DalraRel.EN_ETI_TYPE.E7x3;
                case IMSCoreLib.EN_ETI_TYPE.E5x10:
                    return DalraRel.EN_ETI_TYPE.E5x10;
                case IMSCoreLib.EN_ETI_TYPE.E7x7:
                    return DalraRel.EN_ETI_TYPE.E7x7;
                // Any value without a counterpart falls back to NULL rather than throwing.
                default:
                    return DalraRel.EN_ETI_TYPE.NULL;
            }
        }

        /// <summary>
        /// Only ARR and DEP carry over, and any other input yields DalraRel's NULL.
        /// </summary>
        public static DalraRel.EN_ARRDEP GetRenveviaARRDEP(this IMSCoreLib.EN_ARRDEP arrdep)
        {
            switch (arrdep)
            {
                case IMSCoreLib.EN_ARRDEP.ARR:
                    return DalraRel.EN_ARRDEP.ARR;
                case IMSCoreLib.EN_ARRDEP.DEP:
                    return DalraRel.EN_ARRDEP.DEP;
                default:
                    return DalraRel.EN_ARRDEP.NULL;
            }
        }

        public static IMSCoreLib.EN_LABEL_STATE GetImsLblState(this DalraRel.EN_LABEL_STATE state)
        {
            // Every state other than CON maps to NULL.
            if (state == EN_LABEL_STATE.CON)
            {
                return IMSCoreLib.EN_LABEL_STATE.CON;
            }
            else
            {
                return IMSCoreLib.EN_LABEL_STATE.NULL;
            }
        }
    }
}
