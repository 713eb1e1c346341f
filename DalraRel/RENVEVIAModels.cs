/*
 * Request and response shapes for the device actions. Each request class derives from
 * BaseActionModelRequest and sets its own ACTION_REQ_CODE in its constructor, so callers fill only
 * that action's fields. ToDeviceEntity wraps any payload under the "toDevice" key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraRel
{
    public class ToDeviceEntity<T>
    {
        [JsonProperty("toDevice")]
        public T Root { get; set; }
    }

    public class BaseActionModelRequest
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// When IdUser is null the "idUser" key is left out of the JSON instead of being written as
        /// null.
        /// </summary>
        [JsonProperty("idUser", NullValueHandling = NullValueHandling.Ignore)]
        public string IdUser { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("deviceName")]
        public string DeviceName { get; set; }


        /// <summary>
        /// Has no JsonProperty, so under default Newtonsoft settings it is written under its own
        /// name, ACTION_REQ_CODE.
        /// </summary>
        public EN_REQ_ACTION ACTION_REQ_CODE { get; set; }
    }

    public class LoginModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("pin")]
        public string Pin { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("device_id")]
        public string DeviceID { get; set; }

        [JsonProperty("device_info")]
        public string DeviceInfo { get; set; }

        public LoginModelRequest() : base()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.LOGIN;
        }
    }

    public class MagListModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        public MagListModelRequest() : base()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.MAGLIST;
        }
    }

    public class MagListModelResponse : BaseActionModelResponse
    {

        public MagListModelResponse() : base()
        {
        }

        /// <summary>
        /// Shortcut for a result without a list: Success and Message are inherited from
        /// BaseActionModelResponse, and MagList stays null.
        /// </summary>
        public MagListModelResponse(bool ok, string message = null) : base()
        {
            Success = ok;
            Message = message;
        }

        [JsonProperty("magList")]
        public List<MagModel> MagList { get; set; }
    }

    public class ArrivalsModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        public ArrivalsModelRequest() : base()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.ARRIVALS;
        }
    }
}
