/*
 * Plain data holder for a deposit, mapped to the JSON keys IDDeposito and description through
 * Newtonsoft.Json attributes.
 */
using System;
using Newtonsoft.Json;

namespace IMSCoreLib.Models
{
    public class DepositoModel
    {
        [JsonProperty("IDDeposito")]
        public String IDDeposito { get; set; }

        [JsonProperty("description")]
        public String Description { get; set; }

        public DepositoModel()
        {
        }
    }
}
