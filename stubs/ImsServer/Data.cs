// Stand-in for the data kept by the API server and the label/print server of IMSClient, written
// from the client's requests: the classes of data.json, the in-memory state built from it
// (document states per side, labels, label states, selected printers) and the values derived
// from it (trip and customer states and counters).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ImsServer;

/// <summary>data.json. Property names are matched case-insensitively.</summary>
public sealed class DataFile
{
    public List<UserData> Users { get; set; } = new();
    /// <summary>GetPrinters' PrintAllColli: true = one label per collo, else one for all colli.</summary>
    public bool? PrintAllColli { get; set; }
    public List<PrinterData> Printers { get; set; } = new();
    public string? DefaultPrinter { get; set; }
    public List<TemplateData> Templates { get; set; } = new();
    public List<PlaceData> Places { get; set; } = new();
    public List<TripData> Trips { get; set; } = new();
    public List<MandanteData> Mandanti { get; set; } = new();
    public List<DocData> Documents { get; set; } = new();
    /// <summary>Labels already created: reference (IDEtichetta) → support type of label 1, 2, ...</summary>
    public Dictionary<string, List<string>> Labels { get; set; } = new();
    public List<LabelStateData> LabelStates { get; set; } = new();
}

public sealed class UserData
{
    public string IdUser { get; set; } = "";
    public string User { get; set; } = "";
    public string Pwd { get; set; } = "";
    public List<string> Depots { get; set; } = new();
}

public sealed class PrinterData
{
    public string Code { get; set; } = "";
    public string Ip { get; set; } = "127.0.0.1";
    public int Port { get; set; } = 9100;
    public string Prot { get; set; } = "ZPL";
    public string EtiType { get; set; } = "E10x8";
}

/// <summary>A label layout by EtiModel (1 TRV, 2 PIAT) and EtiType (1 E10x8 ...).</summary>
public sealed class TemplateData
{
    public int EtiModel { get; set; }
    public int EtiType { get; set; }
    public string Zpl { get; set; } = "";
}

/// <summary>An origin or destination of documents.</summary>
public sealed class PlaceData
{
    public int Id { get; set; }
    public string? RagSoc { get; set; }
    public string? Ind { get; set; }
    public string? Cit { get; set; }
    public string? Pro { get; set; }
}

/// <summary>A trip: its departure side (loading depot and date) and/or arrival side (unloading
/// depot and date).</summary>
public sealed class TripData
{
    public long IDViaggio { get; set; }
    public int? IDAutomezzo { get; set; }
    public string? Targa { get; set; }
    public int? IDVettore2 { get; set; }
    public string? DesVet2 { get; set; }
    public string? NotAVV2 { get; set; }
    public int? PostiPallet { get; set; }
    public SideData? Partenza { get; set; }
    public SideData? Arrivo { get; set; }
}

public sealed class SideData
{
    public string IDDeposito { get; set; } = "";
    /// <summary>yyyyMMdd</summary>
    public int Data { get; set; }
}

public sealed class MandanteData
{
    public int IDMandante { get; set; }
    public string? RagioneSociale { get; set; }
}

/// <summary>A document (one leg of a shipment). IDViaggio 0 = a customer's document handled at
/// IDDeposito without a trip. Places are ids of Places.</summary>
public sealed class DocData
{
    public long IDDocumento { get; set; }
    public long? IDDocumentoBase { get; set; }
    public long IDViaggio { get; set; }
    public string? IDDeposito { get; set; }
    public string? Numero { get; set; }
    public string? TipoDocumento { get; set; }
    public string? NotDoc { get; set; }
    public int? IDMandante { get; set; }
    public int? DataCarico { get; set; }
    public int? DataConsegna { get; set; }
    public int? Ori { get; set; }
    public int? Des { get; set; }
    public int? OriIni { get; set; }
    public int? DesFin { get; set; }
    public string? TargaPre { get; set; }
    public string? TargaSuc { get; set; }
    public double? Pallet { get; set; }
    public double? PalletEur { get; set; }
    public double? Bins { get; set; }
    public double? Colli { get; set; }
    public double? Roll { get; set; }
    public double? Peso { get; set; }
    /// <summary>The label reference (IDRif of its labels); an int on the wire.</summary>
    public int? IDEtichetta { get; set; }
    /// <summary>State per side, "A" arrival / "P" departure: DACON, CON or BLO (missing = DACON).</summary>
    public Dictionary<string, string> Stato { get; set; } = new();
    /// <summary>Date, time and user of the last state change per side (runtime).</summary>
    public Dictionary<string, Stamp> Stamps { get; set; } = new();
}

public sealed class LabelStateData
{
    public string IDLabel { get; set; } = "";
    public string IDMag { get; set; } = "";
    /// <summary>1 arrival, 2 departure</summary>
    public int ArrDep { get; set; }
    /// <summary>0 NULL, 1 CON</summary>
    public int State { get; set; }
    public int Data { get; set; }
    public int Ora { get; set; }
    public string? User { get; set; }
}

public sealed record Stamp(int Data, int Ora, string? User);

public sealed record Label(string IDLabel, string IDRif, int N, string SupType);

public sealed record LabelStateRec(int State, int Data, int Ora, string? User);

/// <summary>A request the stand-in refuses with HTTP 400 and this reason.</summary>
public sealed class BadRequest(string message) : Exception(message);

/// <summary>The in-memory state. Every member is called under a lock on the store.</summary>
public sealed class Store
{
    public static readonly string[] SupTypes = { "NULL", "EURO", "COLLO", "STBIN", "CESTONE", "PEDANA", "ROLL" };

    public DataFile Data { get; }
    public Dictionary<string, List<Label>> Labels { get; } = new();
    public Dictionary<(string IDLabel, string IDMag, int ArrDep), LabelStateRec> LabelStates { get; } = new();
    public Dictionary<string, string> SelectedPrinter { get; } = new();
    public Dictionary<string, int> PrinterPorts { get; } = new(StringComparer.OrdinalIgnoreCase);

    public Store(DataFile data)
    {
        Data = data;
        foreach (var (rif, types) in data.Labels)
            Labels[rif] = types.Select((t, i) => new Label($"{rif}.{i + 1}", rif, i + 1, t.ToUpperInvariant())).ToList();
        foreach (var s in data.LabelStates)
            LabelStates[(s.IDLabel, s.IDMag, s.ArrDep)] = new LabelStateRec(s.State, s.Data, s.Ora, s.User);
        foreach (var d in data.Documents)
            foreach (var side in d.Stato.Keys.ToList())
                d.Stato[side] = d.Stato[side].ToUpperInvariant();
    }

    public static DataFile Load(string file) =>
        JsonSerializer.Deserialize<DataFile>(File.ReadAllText(file), new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        }) ?? throw new InvalidDataException("empty data file " + file);

    public static (int Date, int Time) Now()
    {
        var n = DateTime.Now;
        return (n.Year * 10000 + n.Month * 100 + n.Day, n.Hour * 100 + n.Minute);
    }

    // ---- sides: "A" arrival (ArrDep 1), "P" departure (ArrDep 2)

    public static string? Side(string? tipoViaggio) => tipoViaggio?.Trim().ToUpperInvariant() switch
    {
        "A" or "1" or "ARR" => "A",
        "P" or "2" or "DEP" => "P",
        _ => null,
    };

    public static string SideOf(int arrDep) => arrDep == 1 ? "A" : "P";

    public static SideData? TripSide(TripData t, string side) => side == "A" ? t.Arrivo : t.Partenza;

    // ---- documents and derived states

    public DocData? Doc(long id) => Data.Documents.FirstOrDefault(d => d.IDDocumento == id);

    public TripData? Trip(long id) => Data.Trips.FirstOrDefault(t => t.IDViaggio == id);

    public IEnumerable<DocData> TripDocs(long idViaggio) => Data.Documents.Where(d => d.IDViaggio == idViaggio);

    public static string DocState(DocData d, string side) => d.Stato.TryGetValue(side, out var s) ? s : "DACON";

    /// <summary>A group's state from its documents' states: BLO when all are blocked; else CON when
    /// all the others are confirmed; PRO (trips only) when some are; else DACON.</summary>
    public static string GroupState(IReadOnlyCollection<string> states, bool withPro)
    {
        if (states.Count > 0 && states.All(s => s == "BLO")) return "BLO";
        var open = states.Where(s => s != "BLO").ToList();
        if (open.Count > 0 && open.All(s => s == "CON")) return "CON";
        if (withPro && open.Any(s => s == "CON")) return "PRO";
        return "DACON";
    }

    static Stamp? LastStamp(IEnumerable<DocData> docs, string side) =>
        docs.Select(d => d.Stamps.GetValueOrDefault(side)).Where(s => s != null)
            .OrderBy(s => s!.Data).ThenBy(s => s!.Ora).LastOrDefault();

    /// <summary>TravelDocHeadModel of a trip on one side.</summary>
    public JsonObject TripHead(TripData t, string side)
    {
        var docs = TripDocs(t.IDViaggio).ToList();
        var states = docs.Select(d => DocState(d, side)).ToList();
        var stamp = LastStamp(docs, side);
        return new JsonObject
        {
            ["IDViaggio"] = t.IDViaggio,
            ["IDAutomezzo"] = t.IDAutomezzo?.ToString(CultureInfo.InvariantCulture),
            ["targa"] = t.Targa,
            ["IDVettore2"] = t.IDVettore2?.ToString(CultureInfo.InvariantCulture),
            ["desVet2"] = t.DesVet2,
            ["notAVV2"] = t.NotAVV2,
            ["dataCarico"] = TripSide(t, side)?.Data,
            ["PostiPallet"] = t.PostiPallet,
            ["statoViaggio"] = GroupState(states, withPro: true),
            ["dataStaVia"] = stamp?.Data,
            ["oraStaVia"] = stamp?.Ora,
            ["utenteStaVia"] = stamp?.User,
            ["totali"] = states.Count,
            ["gestibili"] = states.Count(s => s != "BLO"),
            ["nonGestiti"] = states.Count(s => s != "CON"),
        };
    }

    /// <summary>A document row (TravelDocModel / ManDocModel) with its state on one side.</summary>
    public JsonObject DocRow(DocData d, string side)
    {
        var t = d.IDViaggio > 0 ? Trip(d.IDViaggio) : null;
        var stamp = d.Stamps.GetValueOrDefault(side);
        var row = new JsonObject
        {
            ["IDViaggio"] = d.IDViaggio,
            ["IDAutomezzo"] = t?.IDAutomezzo,
            ["targa"] = t?.Targa,
            ["IDVettore2"] = t?.IDVettore2,
            ["desVet2"] = t?.DesVet2,
            ["notAVV2"] = t?.NotAVV2,
            ["statoViaggio"] = t == null ? null : GroupState(TripDocs(t.IDViaggio).Select(x => DocState(x, side)).ToList(), true),
            ["IDDocumento"] = d.IDDocumento,
            ["IDDocumentoBase"] = d.IDDocumentoBase ?? d.IDDocumento,
            ["targaPre"] = d.TargaPre,
            ["targaSuc"] = d.TargaSuc,
            ["numero"] = d.Numero,
            ["dataCarico"] = d.DataCarico,
            ["dataConsegna"] = d.DataConsegna,
            ["TipoDocumento"] = d.TipoDocumento,
            ["notDoc"] = d.NotDoc,
            ["IDMandante"] = d.IDMandante,
            ["ragSocMan"] = Mandante(d.IDMandante)?.RagioneSociale,
        };
        AddPlace(row, d.Ori, "IDOrigine", "Ori");
        AddPlace(row, d.Des, "IDDestinazione", "Des");
        AddPlace(row, d.OriIni, "IDOrigineIni", "OriIni");
        AddPlace(row, d.DesFin, "IDDestinazioneFin", "DesFin");
        row["pallet"] = d.Pallet;
        row["palletEur"] = d.PalletEur;
        row["bins"] = d.Bins;
        row["colli"] = d.Colli;
        row["roll"] = d.Roll;
        row["peso"] = d.Peso;
        row["IDEtichetta"] = d.IDEtichetta;
        row["stato"] = DocState(d, side);
        row["dataSta"] = stamp?.Data;
        row["oraSta"] = stamp?.Ora;
        row["utenteSta"] = stamp?.User;
        return row;
    }

    void AddPlace(JsonObject row, int? id, string idKey, string suffix)
    {
        var p = Data.Places.FirstOrDefault(x => x.Id == id);
        row[idKey] = id;
        row["ragSoc" + suffix] = p?.RagSoc;
        row["ind" + suffix] = p?.Ind;
        row["cit" + suffix] = p?.Cit;
        row["pro" + suffix] = p?.Pro;
    }

    public MandanteData? Mandante(int? id) => Data.Mandanti.FirstOrDefault(m => m.IDMandante == id);

    /// <summary>A customer's own documents (no trip) handled at a depot, on one date or all.</summary>
    public IEnumerable<DocData> MandanteDocs(int idMandante, string? depot, int? date) =>
        Data.Documents.Where(d => d.IDViaggio == 0 && d.IDMandante == idMandante && d.IDDeposito == depot
                                  && (date == null || d.DataCarico == date));

    /// <summary>ManDocHeadModel of a customer from its documents (departure side).</summary>
    public JsonObject MandanteHead(MandanteData m, List<DocData> docs)
    {
        var states = docs.Select(d => DocState(d, "P")).ToList();
        var stamp = LastStamp(docs, "P");
        return new JsonObject
        {
            ["IDMandante"] = m.IDMandante,
            ["ragioneSociale"] = m.RagioneSociale,
            ["pallet"] = docs.Sum(d => d.Pallet ?? 0),
            ["palletEur"] = docs.Sum(d => d.PalletEur ?? 0),
            ["bins"] = docs.Sum(d => d.Bins ?? 0),
            ["colli"] = docs.Sum(d => d.Colli ?? 0),
            ["roll"] = docs.Sum(d => d.Roll ?? 0),
            ["peso"] = docs.Sum(d => d.Peso ?? 0),
            ["totali"] = states.Count,
            ["gestibili"] = states.Count(s => s != "BLO"),
            ["nonGestiti"] = states.Count(s => s != "CON"),
            ["statoMandante"] = GroupState(states, withPro: false),
            ["dataStaMan"] = stamp?.Data,
            ["oraStaMan"] = stamp?.Ora,
            ["utenteStatoMan"] = stamp?.User,
        };
    }

    /// <summary>Sets a document's state on one side (confirm: CON, undo: DACON).</summary>
    public void SetDocState(DocData d, string side, string state, string? user)
    {
        if (DocState(d, side) == "BLO")
            throw new BadRequest($"Documento {d.IDDocumento} bloccato");
        if (DocState(d, side) == state)
            return;
        var (date, time) = Now();
        d.Stato[side] = state;
        d.Stamps[side] = new Stamp(date, time, user);
    }

    // ---- labels

    public Label? FindLabel(string idLabel) =>
        Labels.Values.SelectMany(l => l).FirstOrDefault(l => l.IDLabel == idLabel);

    public List<Label> LabelsOf(string? idRif) =>
        idRif != null && Labels.TryGetValue(idRif, out var l) ? l : new List<Label>();

    public int LabelState(string idLabel, string? mag, int arrDep) =>
        mag != null && LabelStates.TryGetValue((idLabel, mag, arrDep), out var s) ? s.State : 0;

    public static int SupTypeCode(string supType) => Math.Max(0, Array.IndexOf(SupTypes, supType));
}

/// <summary>Tolerant reading of request JSON: keys are matched case-insensitively (the node is
/// parsed so), numbers may come as strings and strings as numbers.</summary>
public static class Req
{
    public static JsonObject Parse(string text) =>
        JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject
        ?? throw new BadRequest("Richiesta non valida");

    public static string? Str(JsonObject o, string key)
    {
        var n = o[key];
        if (n is not JsonValue v) return null;
        return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
    }

    public static long? Long(JsonObject o, string key) =>
        long.TryParse(Str(o, key)?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : null;

    public static int? Int(JsonObject o, string key) =>
        int.TryParse(Str(o, key)?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : null;

    public static double? Double(JsonObject o, string key) =>
        double.TryParse(Str(o, key)?.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

    public static long NeedLong(JsonObject o, string key) => Long(o, key) ?? throw new BadRequest(key + " mancante o non valido");

    public static int NeedInt(JsonObject o, string key) => Int(o, key) ?? throw new BadRequest(key + " mancante o non valido");

    public static string NeedSide(JsonObject o) => Store.Side(Str(o, "tipoViaggio")) ?? throw new BadRequest("tipoViaggio non valido");

    /// <summary>An enum field sent as its number or as a member name (names map to numbers).</summary>
    public static int? Code(JsonObject o, string key, IReadOnlyDictionary<string, int> names)
    {
        var s = Str(o, key)?.Trim();
        if (s == null) return null;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
        return names.TryGetValue(s, out var c) ? c : null;
    }
}
