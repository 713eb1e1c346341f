/*
 * Keeps the device's list of label printers, stores it as JSON in Preferences, and sends raw
 * printer commands to the default printer over TCP. The lazily created singleton loads the stored
 * list when constructed, and AddUpdPrinters and SetDeafaultPrinter change that list and save it
 * back. Every print path looks up DefaultPrinter, fills a template through CLTemplate.replaceVars,
 * and writes ASCII bytes to the printer's IP and port. The LOC_ methods post JSON to
 * PrintersServerAddress, which is built from SessionManager, so UpdateServerAddress or NewInstance
 * is needed after the server settings change.
 */
using IMSClient.BarcodeReaders;
using IMSClient.Helpers;
using IMSClient.Models;
using IMSClient.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IMSClient.Managers
{
    public class PrintManager
    {
        /// <summary>
        /// Passed to ToEndPoint as the default port when a printer config string is parsed.
        /// </summary>
        private static readonly int DefaultPort = 9100;
        /// <summary>
        /// ZPL label layouts used by PrintBarcode when the default printer has no template of its
        /// own. $BARCODE# and $BARCODETXT# are the placeholders it fills; both label types share
        /// the same layout.
        /// </summary>
        private static readonly Dictionary<IMSCoreLib.EN_ETI_TYPE, string> Default_templates_ZPL = new Dictionary<IMSCoreLib.EN_ETI_TYPE, string>
        {
            { IMSCoreLib.EN_ETI_TYPE.E10x8, "^XA^FO50,130^BY3,2^BCN,100,N,N,N^FD$BARCODE#^FS^CF0,30^FO0,250^FB800,1,0,C^FD$BARCODETXT#^FS^FO30,50^GB700,280,3^FS^XZ" },
            { IMSCoreLib.EN_ETI_TYPE.E10x12, "^XA^FO50,130^BY3,2^BCN,100,N,N,N^FD$BARCODE#^FS^CF0,30^FO0,250^FB800,1,0,C^FD$BARCODETXT#^FS^FO30,50^GB700,280,3^FS^XZ" }
        };
        private static PrintManager _Instance = null;
        private string PrintersServerAddress;

        /// <summary>
        /// Creates the manager on first access. The constructor reads SessionManager's server
        /// settings and the stored printer list at that moment.
        /// </summary>
        public static PrintManager Instance
        {
            get
            {
                if (_Instance != null)
                {
                    return _Instance;
                }
                else
                {
                    _Instance = new PrintManager();
                    return _Instance;
                }
            }
        }

        /// <summary>
        /// Replaces the singleton, re-reading the server address and the stored printers.
        /// References already held to the old instance keep their old state.
        /// </summary>
        public static void NewInstance()
        {
            _Instance = new PrintManager();
        }

        public bool PrintersListNotEmpty => Printers != null && Printers.Count > 0;
        public List<PrinterModel> Printers { get; private set; }
        /// <summary>
        /// The first printer flagged IsDefault, or null when none is flagged. In that case every
        /// print method returns false without connecting.
        /// </summary>
        public PrinterModel DefaultPrinter
        {
            get
            {
                if (Printers == null)
                {
                    return null;
                }
                else
                {
                    return Printers.FirstOrDefault(p => p.IsDefault);
                }
            }
        }

        private PrintManager()
        {
            PrintersServerAddress = $"http://{SessionManager.ServerIP}:{SessionManager.ServerPort}";
            LoadBk();
        }

        public void UpdateServerAddress()
        {
            PrintersServerAddress = $"http://{SessionManager.ServerIP}:{SessionManager.ServerPort}";
        }

        /// <summary>
        /// Matches the code case-insensitively and clears IsDefault on every other printer. An
        /// unknown code leaves no default but the list is still saved. A blank code changes and
        /// saves nothing.
        /// </summary>
        public void SetDeafaultPrinter(string printerCode)
        {
            if (!string.IsNullOrWhiteSpace(printerCode))
            {
                Printers?.ForEach(p =>
                {
                    p.IsDefault = p.Code.Equals(printerCode, StringComparison.InvariantCultureIgnoreCase);
                });
                SaveBk();
            }
        }

        /// <summary>
        /// Converts each config string with GetPrinterFromConfig and skips entries it rejects. If
        /// every entry is rejected, nothing is merged or saved.
        /// </summary>
        public void AddUpdPrinters(List<string> newPrintersConfig)
        {
            if (newPrintersConfig == null || newPrintersConfig.Count == 0)
            {
                return;
            }
            List<PrinterModel> newPrinters = new List<PrinterModel>();
            foreach (string cfg in newPrintersConfig)
            {
                PrinterModel pm = GetPrinterFromConfig(cfg);
                if (pm != null)
                {
                    newPrinters.Add(pm);
                }
            }
            if (newPrinters.Count > 0)
            {
                AddUpdPrinters(newPrinters);
            }
        }

        public void AddUpdPrinters(List<PrinterModel> newPrinters)
        {
            if (newPrinters == null || newPrinters.Count == 0)
            {
                return;
            }
            if (Printers == null)
            {
                Printers = new List<PrinterModel>();
            }
            foreach (PrinterModel p in newPrinters)
            {
                // Printers are matched by code, ignoring case. An existing entry keeps its object
                // and Code and has its other fields overwritten, so references to it held
                // elsewhere see the update.
                if (Printers.Any(prt => prt.Code.Equals(p.Code, StringComparison.InvariantCultureIgnoreCase)))
                {
                    PrinterModel actP = Printers.FirstOrDefault(prt => prt.Code.Equals(p.Code, StringComparison.InvariantCultureIgnoreCase));
                    actP.IP = p.IP;
                    actP.Port = p.Port;
                    actP.Order = p.Order;
                    actP.EtiType = p.EtiType;
                    actP.Template = p.Template;
                    // IsDefault is copied as given, so a merge can leave several printers flagged
                    // or none. DefaultPrinter then takes the first flagged one in list order.
                    actP.IsDefault = p.IsDefault;
                }
                else
                {
                    Printers.Add(p);
                }
            }
            SaveBk();
        }

        private PrinterModel GetPrinterFromConfig(string str)
        {
            try
            {
                // The expected layout is "code|endpoint|protocol|labeltype", and later fields are
                // optional. For example, "P1|ep|ZPL|E10x8" gives Code P1 and EtiType E10x8, while
                // a three-field string leaves EtiType NULL. A single field leaves ep null, so null
                // is returned.
                string[] fields = str.Split('|');
                string code = "";
                System.Net.IPEndPoint ep = null;
                EN_PRT_PROT prot = EN_PRT_PROT.ZPL;
                IMSCoreLib.EN_ETI_TYPE etyp = IMSCoreLib.EN_ETI_TYPE.NULL;

                if (fields.Length > 3)
                {
                    code = fields[0];
                    ep = fields[1].ToEndPoint(DefaultPort);
                    prot = fields[2].ToEnum(EN_PRT_PROT.ZPL);
                    etyp = fields[3].ToEnum(IMSCoreLib.EN_ETI_TYPE.NULL);
                }
                else if (fields.Length > 2)
                {
                    code = fields[0];
                    ep = fields[1].ToEndPoint(DefaultPort);
                    prot = fields[2].ToEnum(EN_PRT_PROT.ZPL);
                }
                else if (fields.Length > 1)
                {
                    code = fields[0];
                    ep = fields[1].ToEndPoint(DefaultPort);
                }

                if (ep != null)
                {
                    // IP and Port come from the parsed endpoint rather than from the raw text.
                    PrinterModel pm = new PrinterModel { Code = code, IP = ep.Address.ToString(), Port = ep.Port, EtiType = etyp };
                    return pm;
                }
                return null;
            }
            catch(Exception ex)
            {
                // A malformed entry is logged and treated as rejected, so AddUpdPrinters skips it.
                App.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// Saves under the key "Printers". An empty or null list removes the key instead, so LoadBk
        /// later starts from an empty list.
        /// </summary>
        private void SaveBk()
        {
            if (Printers != null && Printers.Count > 0)
            {
                string json = JsonConvert.SerializeObject(Printers);
                Preferences.Set(nameof(Printers), json);
            }
            else
            {
                Preferences.Remove(nameof(Printers));
            }
        }
        private void LoadBk()
        {
            // Reads the same key SaveBk writes. With no stored value, the list starts empty rather
            // than null.
            string json = Preferences.Get(nameof(Printers), null);
            if (json != null)
            {
                Printers = JsonConvert.DeserializeObject<List<PrinterModel>>(json);
            }
            else
            {
                Printers = new List<PrinterModel>();
            }
        }

        /// <summary>
        /// Fills the template with one dictionary and sends it as a single job. With no default
        /// printer, null data or a blank template, it returns false without connecting.
        /// </summary>
        public async Task<Outcome<bool, Exception>> PrintData(Dictionary<string, object> data, string template)
        {
            if (DefaultPrinter != null && data != null && !string.IsNullOrWhiteSpace(template))
            {
                string sToPrint = CLTemplate.replaceVars(template, data);
                return await Print(sToPrint);
            }
            return new Outcome<bool, Exception>(false);
        }

        public async Task<Outcome<bool, Exception>> PrintData(List<Dictionary<string, object>> data, string template)
        {
            // Each dictionary fills its own copy of the template, and all the results are sent
            // over one connection by Print(List<string>).
            if (DefaultPrinter != null && data != null && data.Count > 0 && !string.IsNullOrWhiteSpace(template))
            {
                List<string> strings = new List<string>();
                for (int i = 0; i < data.Count; i++)
                {
                    strings.Add(CLTemplate.replaceVars(template, data[i]));
                }
                return await Print(strings);
            }
            return new Outcome<bool, Exception>(false);
        }

        public async Task<Outcome<bool, Exception>> PrintBarcode(string barcode, string barcodeTxt = null)
        {
            if (DefaultPrinter != null && !string.IsNullOrWhiteSpace(barcode))
            {
                string template;
                // The printer's own Template takes priority. The built-in ZPL is used only when
                // that template is blank and the label type has an entry; otherwise a blank
                // template leads to false.
                if (string.IsNullOrWhiteSpace(DefaultPrinter.Template) && Default_templates_ZPL.ContainsKey(DefaultPrinter.EtiType))
                {
                    template = Default_templates_ZPL[DefaultPrinter.EtiType];
                }
                else
                {
                    template = DefaultPrinter.Template;
                }

                if (!string.IsNullOrWhiteSpace(template))
                {
                    // BARCODETXT falls back to the barcode itself when no caption text is given.
                    string sToPrint = CLTemplate.replaceVars(template, new Dictionary<string, object> { { "BARCODE",  barcode}, { "BARCODETXT", string.IsNullOrWhiteSpace(barcodeTxt) ? barcode : barcodeTxt } });
                    return await Print(sToPrint);
                }
            }
            return new Outcome<bool, Exception>(false);
        }

        /// <summary>
        /// Opens a fresh TCP connection per call, writes the whole payload, and closes the
        /// connection. Text is ASCII-encoded, so characters outside ASCII are sent as '?'.
        /// Connection and write errors are returned inside the Outcome rather than thrown.
        /// </summary>
        public async Task<Outcome<bool, Exception>> Print(string data)
        {
            try
            {
                if (DefaultPrinter != null && !string.IsNullOrWhiteSpace(data))
                {
                    string prtEndpoint = $"{DefaultPrinter.IP}:{DefaultPrinter.Port}";
                    byte[] arr = Encoding.ASCII.GetBytes(data);
                    using TcpClient client = new TcpClient();
                    await client.ConnectAsync(DefaultPrinter.IP, DefaultPrinter.Port);
                    NetworkStream stream = client.GetStream();
                    await stream.WriteAsync(arr, 0, arr.Length);
                    stream.Flush();
                    stream.Close();
                    client.Close();
                    return new Outcome<bool, Exception>(true);
                }
                return new Outcome<bool, Exception>(false);
            }
            catch (Exception ex)
            {
                return new Outcome<bool, System.Exception>(ex);
            }
        }

        /// <summary>
        /// Sends every string in order over a single connection. Blank entries are still written,
        /// and an error partway through returns the exception after earlier strings have already
        /// been sent.
        /// </summary>
        public async Task<Outcome<bool, Exception>> Print(List<string> data)
        {
            try
            {
                if (DefaultPrinter != null && data != null && data.Count > 0)
                {
                    string prtEndpoint = $"{DefaultPrinter.IP}:{DefaultPrinter.Port}";
                    NetworkStream stream = null;
                    using TcpClient client = new TcpClient();
                    await client.ConnectAsync(DefaultPrinter.IP, DefaultPrinter.Port);
                    for (int i = 0; i < data.Count; i++)
                    {
                        byte[] arr = Encoding.ASCII.GetBytes(data[i]);
                        stream = client.GetStream();
                        await stream.WriteAsync(arr, 0, arr.Length);
                        stream.Flush();
                    }
                    stream?.Close();
                    client.Close();
                    return new Outcome<bool, Exception>(true);
                }
                return new Outcome<bool, Exception>(false);
            }
            catch (Exception ex)
            {
                return new Outcome<bool, System.Exception>(ex);
            }
        }

        /// <summary>
        /// Checks that the server IP is valid before making any request. Any reply other than
        /// status 200 is thrown as a RemoteException and then converted by ReturnDataException into
        /// an error Outcome, as are network and JSON errors.
        /// </summary>
        public async Task<Outcome<GetPrintersModelResponse, DataException>> LOC_GetPrinterList()
        {
            try
            {
                if (!StringExtensions.IsValidIP(SessionManager.ServerIP))
                {
                    return new Outcome<GetPrintersModelResponse, DataException>(new DataException(DataException.Types.invalidEndpoint));
                }
                HttpMethod method = HttpMethod.Post;
                using HttpClient client = new HttpClient();
                BaseActionModelRequest request = ModelExtensions.Init(new GetPrintersModelRequest());
                HttpRequestMessage req = PrepareDeviceRequest(method, PrintersServerAddress, request);
                using HttpResponseMessage response = await client.SendAsync(req);
                int returnStatusCode = (int)response.StatusCode;
                // IsSuccessStatusCode accepts any 2xx status, so the extra test narrows success to
                // exactly 200; a 204, for example, becomes a RemoteException.
                if (response.IsSuccessStatusCode && ((int)response.StatusCode == 200))
                {
                    string responseString = await response.Content.ReadAsStringAsync();
                    // Uses it-IT culture settings when deserializing the response.
                    JsonSerializerSettings settings = new JsonSerializerSettings { Culture = new CultureInfo("it-IT") };
                    return new Outcome<GetPrintersModelResponse, DataException>(JsonConvert.DeserializeObject<GetPrintersModelResponse>(responseString, settings));
                }
                else
                {
                    throw new RemoteException(returnStatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                return ex.ReturnDataException<GetPrintersModelResponse>();
            }
        }

        /// <summary>
        /// Requires a logged-in user before building the request, and does not validate the server
        /// IP here. The printer code travels in the request body.
        /// </summary>
        public async Task<Outcome<PrintersModelResponse, DataException>> LOC_SetPrinter(string printerCode)
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                if (!SessionManager.Instance.IsUserLogged)
                {
                    return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidUser));
                }
                BaseActionModelRequest request = ModelExtensions.Init(new SetPrinterModelRequest(printerCode));
                using HttpClient client = new HttpClient();
                HttpRequestMessage req = PrepareDeviceRequest(method, PrintersServerAddress, request);
                using HttpResponseMessage response = await client.SendAsync(req);
                int returnStatusCode = (int)response.StatusCode;
                if (response.IsSuccessStatusCode && ((int)response.StatusCode == 200))
                {
                    string responseString = await response.Content.ReadAsStringAsync();
                    JsonSerializerSettings settings = new JsonSerializerSettings { Culture = new CultureInfo("it-IT") };
                    return new Outcome<PrintersModelResponse, DataException>(JsonConvert.DeserializeObject<PrintersModelResponse>(responseString, settings));
                }
                else
                {
                    throw new RemoteException(returnStatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                return ex.ReturnDataException<PrintersModelResponse>();
            }
        }

        /// <summary>
        /// Same flow as LOC_SetPrinter, but with a request that carries no printer code. The login
        /// check is made both before and after the request model is built.
        /// </summary>
        public async Task<Outcome<PrintersModelResponse, DataException>> LOC_GetPrinter()
        {
            try
            {
                HttpMethod method = HttpMethod.Post;
                using HttpClient client = new HttpClient();
                if (!SessionManager.Instance.IsUserLogged)
                {
                    return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidUser));
                }
                BaseActionModelRequest request = ModelExtensions.Init(new GetPrinterModelRequest());
                if (!SessionManager.Instance.IsUserLogged)
                {
                    return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidUser));
                }
                HttpRequestMessage req = PrepareDeviceRequest(method, PrintersServerAddress, request);
                using HttpResponseMessage response = await client.SendAsync(req);
                int returnStatusCode = (int)response.StatusCode;
                if (response.IsSuccessStatusCode && ((int)response.StatusCode == 200))
                {
                    string responseString = await response.Content.ReadAsStringAsync();
                    JsonSerializerSettings settings = new JsonSerializerSettings { Culture = new CultureInfo("it-IT") };
                    return new Outcome<PrintersModelResponse, DataException>(JsonConvert.DeserializeObject<PrintersModelResponse>(responseString, settings));
                }
                else
                {
                    throw new RemoteException(returnStatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                return ex.ReturnDataException<PrintersModelResponse>();
            }
        }

        /// <summary>
        /// Serializes the request model to a UTF-8 JSON body. All three LOC_ methods post to the
        /// same base address, so only the body differs between them.
        /// </summary>
        public HttpRequestMessage PrepareDeviceRequest(HttpMethod method, string endpoint, object classToSend)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, endpoint);
            HttpContent content = new StringContent(JsonConvert.SerializeObject(classToSend), Encoding.UTF8, "application/json");
            request.Content = content;
            return request;
        }
    }
}
