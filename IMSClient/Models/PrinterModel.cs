/*
 * Settings for one printer: address, code, ordering, label type, default flag and template; Port
 * is 9100 unless set.
 */
using IMSCoreLib;
using System.Net.Sockets;

namespace IMSClient.Models
{
    public class PrinterModel          
    {
        public int Port { get; set; } = 9100;
        public string Code { get; set; }
        public string IP { get; set; }
        public int? Order { get; set; }
        public EN_ETI_TYPE EtiType { get; set; }
        public bool IsDefault { get; set; }
        public string Template { get; set; }
           
    }
}
