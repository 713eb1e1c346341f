// Stand-in for the label/print server of IMSClient (POST / with a JSON body), written from the
// client's requests: dispatch on the numeric ACTION_REQ_CODE and answer the bare response JSON
// (success, message and the fields the client reads), computed from the store.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ImsServer;

public static class LabelServer
{
    // The action codes the client sends; a member name is accepted too.
    const int SETPRINTER = 11, IMS_GETLABELS = 19, IMS_ADDLABELS = 20, IMS_SETLABELSTATE = 21,
        IMS_GETLABEL_TEMPLATE = 22, IMS_GETPRINTERS = 23, IMS_RESETLABELSTATE = 24, IMS_GETLABELINFO = 25;

    static readonly Dictionary<string, int> Actions = new(StringComparer.OrdinalIgnoreCase)
    {
        ["SETPRINTER"] = SETPRINTER, ["IMS_GETLABELS"] = IMS_GETLABELS, ["IMS_ADDLABELS"] = IMS_ADDLABELS,
        ["IMS_SETLABELSTATE"] = IMS_SETLABELSTATE, ["IMS_GETLABEL_TEMPLATE"] = IMS_GETLABEL_TEMPLATE,
        ["IMS_GETPRINTERS"] = IMS_GETPRINTERS, ["IMS_RESETLABELSTATE"] = IMS_RESETLABELSTATE,
        ["IMS_GETLABELINFO"] = IMS_GETLABELINFO,
    };
    static readonly Dictionary<string, int> ArrDeps = new(StringComparer.OrdinalIgnoreCase) { ["ARR"] = 1, ["DEP"] = 2 };
    // The client's names for the confirmed state all mean CON = 1.
    static readonly Dictionary<string, int> LabelStateNames = new(StringComparer.OrdinalIgnoreCase)
    {
        ["NULL"] = 0, ["NONE"] = 0, ["FREE"] = 0,
        ["CON"] = 1, ["CONFIRMED"] = 1, ["SCARICATA"] = 1, ["DONE"] = 1, ["ATTACHED"] = 1,
    };
    static readonly Dictionary<string, int> EtiModels = new(StringComparer.OrdinalIgnoreCase) { ["TRV"] = 1, ["TRAVEL"] = 1, ["PIAT"] = 2 };
    static readonly Dictionary<string, int> EtiTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["E10x8"] = 1, ["E8x12"] = 2, ["E10x12"] = 3, ["E7x3"] = 4, ["E5x10"] = 5, ["E7x7"] = 6,
    };

    /// <summary>The response JSON for one request; BadRequest gives HTTP 400.</summary>
    public static JsonObject Handle(Store s, JsonObject req)
    {
        int code = Req.Code(req, "ACTION_REQ_CODE", Actions) ?? throw new BadRequest("ACTION_REQ_CODE mancante");
        string? idUser = Req.Str(req, "idUser");
        switch (code)
        {
            case IMS_GETPRINTERS:
            {
                // every printer as its config string, and the user's selected (or the default) one
                var r = Ok();
                r["PrintAllColli"] = s.Data.PrintAllColli;
                r["PrintersCode"] = new JsonArray(s.Data.Printers
                    .Select(p => (JsonNode)JsonValue.Create($"{p.Code}|{p.Ip}:{s.PrinterPorts[p.Code]}|{p.Prot}|{p.EtiType}")).ToArray());
                r["DefaultPrinterCode"] = s.SelectedPrinter.GetValueOrDefault(idUser ?? "") ?? s.Data.DefaultPrinter;
                return r;
            }

            case SETPRINTER:
            {
                // stores the user's printer; an unknown code is refused
                string? want = Req.Str(req, "PrinterCode")?.Trim();
                int idx = s.Data.Printers.FindIndex(p => p.Code.Equals(want, StringComparison.OrdinalIgnoreCase));
                if (idx < 0)
                    throw new BadRequest("Stampante sconosciuta: " + want);
                s.SelectedPrinter[idUser ?? ""] = s.Data.Printers[idx].Code;
                var r = Ok();
                r["idPrintersList"] = new JsonArray(s.Data.Printers.Select(p => (JsonNode)JsonValue.Create(p.Code)).ToArray());
                r["selectedPrinterId"] = idx + 1;
                r["selectedPrinterCode"] = s.Data.Printers[idx].Code;
                r["printAllColli"] = s.Data.PrintAllColli;
                return r;
            }

            case IMS_GETLABELS:
            {
                // the labels of the references with their state in that depot on that side
                string? mag = Req.Str(req, "IDDeposito");
                int arrDep = NeedArrDep(req);
                var rifs = req["IDRiferimento"] switch
                {
                    JsonArray a => a.Select(n => n is JsonValue v ? Text(v) : null).ToList(),
                    JsonValue v => new List<string?> { Text(v) },
                    _ => new List<string?>(),
                };
                var r = Ok();
                r["Labels"] = new JsonArray(rifs.Where(x => x != null).Distinct().SelectMany(s.LabelsOf)
                    .Select(l => (JsonNode)StateJson(l, s.LabelState(l.IDLabel, mag, arrDep))).ToArray());
                return r;
            }

            case IMS_ADDLABELS:
                return AddLabels(s, req);

            case IMS_GETLABEL_TEMPLATE:
            {
                // the layout of data's templates for that model and size, or null (the client's own)
                int? model = Req.Code(req, "EtiModel", EtiModels), type = Req.Code(req, "EtiType", EtiTypes);
                var r = Ok();
                r["Template"] = s.Data.Templates.FirstOrDefault(t => t.EtiModel == model && t.EtiType == type)?.Zpl;
                return r;
            }

            case IMS_SETLABELSTATE:
            {
                // sets one label's state in a depot on a side; answers the state before and the
                // states of all labels of the same reference there
                string id = Clean(Req.Str(req, "IDLabel"));
                string? mag = Req.Str(req, "magId");
                int arrDep = NeedArrDep(req);
                int state = Req.Code(req, "State", LabelStateNames) is > 0 ? 1 : 0;
                var label = s.FindLabel(id);
                if (label == null)
                    return Fail($"Etichetta {id} sconosciuta");
                if (string.IsNullOrWhiteSpace(mag))
                    return Fail("Deposito non selezionato");
                int before = s.LabelState(id, mag, arrDep);
                if (before != state)
                {
                    var (date, time) = Store.Now();
                    s.LabelStates[(id, mag, arrDep)] = new LabelStateRec(state, date, time, Req.Str(req, "username") ?? idUser);
                }
                var r = Ok();
                r["LabelStateBefore"] = before;
                r["IDRifEtichetta"] = label.IDRif;
                r["LabelStates"] = new JsonArray(s.LabelsOf(label.IDRif)
                    .Select(l => (JsonNode)StateJson(l, s.LabelState(l.IDLabel, mag, arrDep))).ToArray());
                return r;
            }

            case IMS_RESETLABELSTATE:
            {
                // every label of the reference back to 0 in that depot on that side
                string? rif = Req.Str(req, "IDRifEtichetta")?.Trim();
                string? mag = Req.Str(req, "magId");
                int arrDep = NeedArrDep(req);
                if (string.IsNullOrWhiteSpace(mag))
                    return Fail("Deposito non selezionato");
                var (date, time) = Store.Now();
                foreach (var l in s.LabelsOf(rif).Where(l => s.LabelState(l.IDLabel, mag, arrDep) != 0))
                    s.LabelStates[(l.IDLabel, mag, arrDep)] = new LabelStateRec(0, date, time, Req.Str(req, "username") ?? idUser);
                return Ok();
            }

            case IMS_GETLABELINFO:
            {
                // the label's reference and every state record of that reference's labels (a
                // label with no record appears once with no depot)
                string id = Clean(Req.Str(req, "IDLabel"));
                var label = s.FindLabel(id) ?? throw new BadRequest($"Etichetta {id} sconosciuta");
                var states = new JsonArray();
                foreach (var l in s.LabelsOf(label.IDRif))
                {
                    var recs = s.LabelStates.Where(kv => kv.Key.IDLabel == l.IDLabel).ToList();
                    if (recs.Count == 0)
                        states.Add(StateExtJson(l, null, 0, null));
                    foreach (var (key, rec) in recs)
                        states.Add(StateExtJson(l, key.IDMag, key.ArrDep, rec));
                }
                var r = Ok();
                r["IDLabelRif"] = label.IDRif;
                r["LabelStates"] = states;
                return r;
            }

            default:
                throw new BadRequest("Azione sconosciuta: " + code);
        }
    }

    /// <summary>IMS_ADDLABELS: an existing reference's labels (AreNew false), or new labels
    /// "rif.1".."rif.n" for the supports: one per pallet, euro pallet, cestone, stbin and roll,
    /// then COLLO labels (all colli when PrintAllColli, else one) when the choice is OK_ALL /
    /// PRINT_ALL_COLLI or when there is no other support.</summary>
    static JsonObject AddLabels(Store s, JsonObject req)
    {
        string rif = Req.Str(req, "IDRiferimento")?.Trim() ?? throw new BadRequest("IDRiferimento mancante");
        var labels = s.LabelsOf(rif);
        bool areNew = false;
        if (labels.Count == 0)
        {
            if (!s.Data.Documents.Any(d => d.IDEtichetta?.ToString() == rif))
                return Fail($"Riferimento {rif} sconosciuto", ("AreNew", false), ("Labels", new JsonArray()));
            var sup = req["Supporti"] as JsonObject ?? new JsonObject();
            var types = new List<string>();
            void Add(string type, string key) =>
                types.AddRange(Enumerable.Repeat(type, (int)Math.Ceiling(Math.Max(0, Req.Double(sup, key) ?? 0))));
            Add("PEDANA", "Pedane");
            Add("EURO", "Euro");
            Add("CESTONE", "Cestoni");
            Add("STBIN", "StBins");
            Add("ROLL", "Roll");
            int colli = (int)Math.Ceiling(Math.Max(0, Req.Double(sup, "Colli") ?? 0));
            string choice = Req.Str(req, "PrintChoice")?.Trim().ToUpperInvariant() ?? "";
            if (choice is "OK_ALL" or "PRINT_ALL_COLLI" || types.Count == 0)
                types.AddRange(Enumerable.Repeat("COLLO", s.Data.PrintAllColli == true ? colli : Math.Min(colli, 1)));
            if (types.Count == 0)
                return Fail("Nessun supporto da etichettare", ("AreNew", false), ("Labels", new JsonArray()));
            labels = types.Select((t, i) => new Label($"{rif}.{i + 1}", rif, i + 1, t)).ToList();
            s.Labels[rif] = labels;
            areNew = true;
        }
        int confirmed = labels.Count(l => s.LabelStates.Any(kv => kv.Key.IDLabel == l.IDLabel && kv.Value.State == 1));
        var r = Ok();
        r["AreNew"] = areNew;
        r["Labels"] = new JsonArray(labels.Select(l => (JsonNode)new JsonObject
        {
            ["IDLabel"] = l.IDLabel, ["IDRif"] = l.IDRif, ["LabelType"] = 1, ["Counter"] = l.N,
            ["c1"] = l.SupType, ["c2"] = null, ["c3"] = null, ["n1"] = l.N, ["n2"] = null, ["n3"] = null,
            ["TotLabels"] = labels.Count, ["TotLabelsCon"] = confirmed,
        }).ToArray());
        return r;
    }

    static JsonObject Ok() => new() { ["success"] = true, ["message"] = null };

    static JsonObject Fail(string message, params (string Key, JsonNode? Value)[] more)
    {
        var r = new JsonObject { ["success"] = false, ["message"] = message };
        foreach (var (k, v) in more)
            r[k] = v;
        return r;
    }

    static JsonObject StateJson(Label l, int state) =>
        new() { ["IDLabel"] = l.IDLabel, ["IDRif"] = l.IDRif, ["State"] = state };

    static JsonObject StateExtJson(Label l, string? mag, int arrDep, LabelStateRec? rec) => new()
    {
        ["IDLabel"] = l.IDLabel, ["IDRif"] = l.IDRif, ["State"] = rec?.State ?? 0, ["IDMag"] = mag,
        ["ArrDep"] = arrDep, ["Data"] = rec?.Data, ["Ora"] = rec?.Ora, ["SupType"] = Store.SupTypeCode(l.SupType),
    };

    static int NeedArrDep(JsonObject req) =>
        Req.Code(req, "ArrDep", ArrDeps) is int a and (1 or 2) ? a : throw new BadRequest("ArrDep non valido");

    static string Clean(string? label) => label?.Replace("\r", "").Replace("\n", "").Trim() ?? "";

    static string? Text(JsonValue v) => v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
}
