/*
 * Request and response for the getArrivi action. The request carries a loading date and a fixed
 * arrival tipoViaggio, and the response maps the viaggio key to a list of TravelDocHeadModel.
 */
using IMSCoreLib.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IMSCoreLib.ModelsReq
{
    #region getArrivi
    /// <summary>
    /// "action": "getArrivi",
    /// "idUser": "100003",
    /// "dataCarico": 20160330,
    /// "tipoViaggio": "1"
    /// </summary>
    public class ArrivalsModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("dataCarico")]
        public int LoadingDate { get; set; }

        /// <summary>
        /// Readonly and fixed to the ARR flag at construction; the counterpart of the DEP value in
        /// DeparturesModelRequest.
        /// </summary>
        [JsonProperty("tipoViaggio")]
        public readonly string TipoViaggio = EN_ARRDEP.ARR.FlagTipoViaggo();

        public ArrivalsModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.getArrivi;
        }
    }

    /// <summary>
    /// Viaggio (IMSCoreLib.Models)
    /// </summary>
    public class ArrivalsModelResponse : BaseActionModelResponse
    {
        [JsonProperty("viaggio")]
        public List<TravelDocHeadModel> Arrivals { get; set; }
    }
    #endregion
}
