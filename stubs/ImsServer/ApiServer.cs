// Stand-in for the API server of IMSClient (POST .../api/ims/api.php, form field fromDevice),
// written from the client's requests: dispatch on the string "action" and answer the payload
// that goes under "toDevice", computed from the store.
using System.Text.Json.Nodes;

namespace ImsServer;

public static class ApiServer
{
    /// <summary>The payload of {"toDevice": ...} for one request; BadRequest gives HTTP 400.</summary>
    public static JsonNode? Handle(Store s, JsonObject req)
    {
        string action = Req.Str(req, "action") ?? throw new BadRequest("action mancante");
        string? depot = Req.Str(req, "IDDeposito");
        string? user = Req.Str(req, "userName") ?? Req.Str(req, "idUser");
        switch (action.ToLowerInvariant())
        {
            case "loginuser":
                return Login(s, req);

            case "getarrivi":
            case "getpartenze":
            {
                // the trips of the depot on that side whose date on that side is dataCarico
                string side = action.Equals("getArrivi", StringComparison.OrdinalIgnoreCase) ? "A" : "P";
                int date = Req.NeedInt(req, "dataCarico");
                var trips = s.Data.Trips.Where(t => Store.TripSide(t, side) is { } sd && sd.IDDeposito == depot && sd.Data == date);
                return new JsonObject { ["viaggio"] = new JsonArray(trips.Select(t => (JsonNode)s.TripHead(t, side)).ToArray()) };
            }

            case "getdocumentiviaggio":
            {
                // a trip's head on that side and its documents; an unknown trip or side gives null
                long id = Req.NeedLong(req, "IDViaggio");
                string side = Req.NeedSide(req);
                var trip = s.Trip(id);
                if (trip == null || Store.TripSide(trip, side) == null)
                    return null;
                return new JsonObject
                {
                    ["viaggio"] = s.TripHead(trip, side),
                    ["documento"] = new JsonArray(s.TripDocs(id).Select(d => (JsonNode)s.DocRow(d, side)).ToArray()),
                };
            }

            case "getviaggioetichetta":
            {
                // the trip that carries the label reference on that side in this depot
                string side = Req.NeedSide(req);
                int? rif = LabelRif(req);
                var trip = s.Data.Documents.Where(d => rif != null && d.IDEtichetta == rif && d.IDViaggio > 0)
                    .Select(d => s.Trip(d.IDViaggio))
                    .FirstOrDefault(t => t != null && Store.TripSide(t, side)?.IDDeposito == depot);
                return new JsonObject { ["viaggio"] = trip == null ? null : s.TripHead(trip, side) };
            }

            case "getarriviclienti":
            {
                // the customers with own documents at this depot on that date
                int date = Req.NeedInt(req, "dataCarico");
                var heads = s.Data.Mandanti
                    .Select(m => (m, docs: s.MandanteDocs(m.IDMandante, depot, date).ToList()))
                    .Where(x => x.docs.Count > 0)
                    .Select(x => (JsonNode)s.MandanteHead(x.m, x.docs));
                return new JsonObject { ["mandante"] = new JsonArray(heads.ToArray()) };
            }

            case "getdocumentimandante":
            {
                // a customer's head and documents at this depot (dataCarico null = every date)
                var m = s.Mandante((int)Req.NeedLong(req, "IDMandante"));
                if (m == null)
                    return null;
                var docs = s.MandanteDocs(m.IDMandante, depot, Req.Int(req, "dataCarico")).ToList();
                return new JsonObject
                {
                    ["Mandante"] = s.MandanteHead(m, docs),
                    ["documento"] = new JsonArray(docs.Select(d => (JsonNode)s.DocRow(d, "P")).ToArray()),
                };
            }

            case "getmandanteetichetta":
            {
                // the customer and date of the own document with that label reference in this depot
                int? rif = LabelRif(req);
                var d = s.Data.Documents.FirstOrDefault(d => rif != null && d.IDEtichetta == rif && d.IDViaggio == 0 && d.IDDeposito == depot);
                var m = s.Mandante(d?.IDMandante);
                return new JsonObject
                {
                    ["mandante"] = d == null || m == null ? null : new JsonObject
                    {
                        ["IDMandante"] = m.IDMandante,
                        ["ragioneSociale"] = m.RagioneSociale,
                        ["dataCarico"] = d.DataCarico,
                    },
                };
            }

            case "getstatodocumento":
            {
                var (d, side) = DocAndSide(s, req);
                return new JsonObject { ["documento"] = new JsonObject { ["stato"] = Store.DocState(d, side) } };
            }

            case "confermadocumento":
            {
                var (d, side) = DocAndSide(s, req);
                s.SetDocState(d, side, "CON", user);
                return new JsonObject { ["printedLabels"] = s.LabelsOf(d.IDEtichetta?.ToString()).Count };
            }

            case "annulladocumento":
            {
                var (d, side) = DocAndSide(s, req);
                s.SetDocState(d, side, "DACON", user);
                return new JsonObject();
            }

            case "getetichetta":
            {
                // every leg (document) of the label reference, in leg order, across trips
                int? rif = LabelRif(req);
                var docs = s.Data.Documents.Where(d => rif != null && d.IDEtichetta == rif)
                    .OrderBy(d => d.DataCarico).ThenBy(d => d.IDDocumento)
                    .Select(d => (JsonNode)s.DocRow(d, d.IDViaggio > 0 && s.Trip(d.IDViaggio)?.Partenza == null ? "A" : "P"));
                return new JsonObject { ["documento"] = new JsonArray(docs.ToArray()) };
            }

            default:
                throw new BadRequest("Azione sconosciuta: " + action);
        }
    }

    static JsonObject Login(Store s, JsonObject req)
    {
        string? name = Req.Str(req, "user");
        string? pwd = Req.Str(req, "pwd");
        var u = s.Data.Users.FirstOrDefault(u => string.Equals(u.User, name, StringComparison.OrdinalIgnoreCase) && u.Pwd == pwd);
        if (u == null)
            return new JsonObject { ["login"] = null };
        return new JsonObject
        {
            ["login"] = new JsonObject
            {
                ["token"] = Guid.NewGuid().ToString("N"),
                ["idUser"] = u.IdUser,
                ["user"] = u.User,
                ["IDDeposito"] = new JsonArray(u.Depots.Select(d => (JsonNode)JsonValue.Create(d)).ToArray()),
            },
        };
    }

    /// <summary>IDEtichetta of a request: the label reference (IDRif), an int in the data.</summary>
    static int? LabelRif(JsonObject req) => Req.Int(req, "IDEtichetta");

    static (DocData, string) DocAndSide(Store s, JsonObject req)
    {
        long id = Req.NeedLong(req, "IDDocumento");
        string side = Req.NeedSide(req);
        return (s.Doc(id) ?? throw new BadRequest($"Documento {id} sconosciuto"), side);
    }
}
