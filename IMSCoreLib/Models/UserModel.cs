/*
 * Logged-in user as returned under the login key, with helpers that test whether a user came back
 * and whether exactly one deposit applies.
 */
using System;
using System.Collections.Generic;

namespace IMSCoreLib.Models
{
    public class UserModel
    {
        [Newtonsoft.Json.JsonProperty("token")]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonProperty("idUser")]
        public string IdUser { get; set; }

        [Newtonsoft.Json.JsonProperty("user")]
        public string Username { get; set; }

        [Newtonsoft.Json.JsonProperty("IDDeposito")]
        public List<string> MagList { get; set; }

        /// <summary>
        /// True only for exactly one non-blank entry: ["3"] gives true, while ["3","4"] or [" "]
        /// gives false.
        /// </summary>
        public bool HasFixedMag { get { return MagList != null && MagList.Count == 1 && !String.IsNullOrWhiteSpace(MagList[0]); } }

        /// <summary>
        /// True is User is Valid
        /// </summary>
        public bool IsOk { get { return !String.IsNullOrEmpty(IdUser); } }
    }
}
