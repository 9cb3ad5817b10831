// Stand-in of the supplier's server ZalnoVioDBListener, written from the client's calls
// (src/DbManager.cs and the classes it sends and reads) and notes/protocol.md.
//
// The 32 functions the client calls. A request is {"<function>#<kundeId>": "<payload>"}; the
// payload is "" (none), a JSON string literal (a key or a name) or JSON text (an object or a list).
// The reply is {"<function>": "<result>"}: objects and lists as JSON text, "[]" for no entries,
// "null" for a missing object; writes answer "1" (done) or "0" (refused); "9" on an error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    internal sealed class Functions
    {
        readonly Store store;
        readonly Action<string> log;
        readonly Random random = new Random();

        public Functions(Store store, Action<string> log)
        {
            this.store = store;
            this.log = log;
        }

        /// <summary>Answers one request message with one reply message.</summary>
        public string Handle(string message)
        {
            string function = "";
            string kunde = "";
            string result;
            JToken param = null;
            try
            {
                JProperty request = ((JObject)Store.Parse(message)).Properties().First();
                int hash = request.Name.IndexOf('#');
                function = hash < 0 ? request.Name : request.Name.Substring(0, hash);
                kunde = hash < 0 ? "" : request.Name.Substring(hash + 1);
                param = Payload(request.Value.Type == JTokenType.Null ? "" : (string)request.Value);
                lock (store.Sync)
                {
                    result = Call(function, kunde, param);
                }
            }
            catch (Exception e)
            {
                log("error in " + function + ": " + e.Message);
                result = "9";
            }
            log(Short(function + "#" + kunde + " " + Text(param), 160) + " -> " + Short(result, 120));
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { function, result } });
        }

        static JToken Payload(string raw)
        {
            string trimmed = raw.Trim();
            if (trimmed == "")
                return null;
            if (trimmed.StartsWith("\"") || trimmed.StartsWith("{") || trimmed.StartsWith("["))
                return Store.Parse(trimmed);
            return new JValue(raw);
        }

        static string Text(JToken param)
        {
            if (param == null)
                return "";
            return param.Type == JTokenType.String ? (string)param : param.ToString(Formatting.None);
        }

        static string Short(string text, int length)
        {
            return text.Length <= length ? text : text.Substring(0, length) + "...";
        }

        string Call(string function, string kunde, JToken param)
        {
            string text = Text(param);
            switch (function)
            {
                // login and master data
                case "connectUser": return ConnectUser((JObject)param);
                case "getUser": return GetUser(text);
                case "getAppInfo": return ObjectOrNull(store.AppInfos.FirstOrDefault(a => Store.Get(a, "App") == text), "App");
                case "getZalnovioKunden": return ObjectOrNull(store.Suppliers.FirstOrDefault(s => Store.Get(s, "kompId") == text));
                case "getStammdaten": return List(store.Stammdaten);
                case "getAllArtikelSonstigeAttribut": return List(store.SonstigeAttribute);
                case "getPreisKomp": return GetPreisKomp(text);
                case "getAllArtikel": return List(store.Artikel);
                case "getLastImportStammdatenDatum": return Store.Get(Supplier(kunde), "lastImportDatum") ?? "";

                // orders, returns, delivery notices
                case "getBewegungKopfStatus0": return GetBewegungKopfStatus0(text);
                case "getBewegungKopf": return GetBewegungKopf(text);
                case "getBewegung": return GetBewegung(text);
                case "getImportLock": return GetImportLock(text);
                case "getBewegungKopfMonat": return GetBewegungKopfMonat(text);
                case "importBewegungKopf": return ImportBewegungKopf((JObject)param);
                case "importBewegung": return ImportBewegung((JArray)param);
                case "deleteBewegung": return DeleteBewegung(text);

                // favourites and standing orders
                case "getFFMengeKopf": return GetFFMengeKopf(text);
                case "getFFMengePos": return List(store.FFMengePos.Where(p => HeadOf(Store.Get(p, "ID")) == text));
                case "importFavoritKopf": return ImportFavoritKopf((JObject)param);
                case "importFavoritPos": return ImportFavoritPos((JArray)param);
                case "deleteFavorit": return DeleteFavorit(text);
                case "setHatFavorit": return SetHatFavorit(text);

                // messages and feedback
                case "getNotif": return GetNotif(text, false);
                case "getFeedbackNotif": return GetNotif(text, true);
                case "importListNotif": return ImportListNotif((JArray)param);
                case "importNotif": return ImportNotif((JObject)param);
                case "importZalnovioNotif": return ImportNotif((JObject)param);

                // account
                case "changeUserPwd": return ChangeUserPwd((JObject)param);
                case "forgotPassword": return ForgotPassword(text);
                case "importGeraet": return ImportGeraet((JObject)param);
                case "ImportUserDatenschutzDatum": return ImportUserDatenschutzDatum(text);
            }
            log("unknown function: " + function);
            return "9";
        }

        // ---------------------------------------------------------------- replies

        static string List(IEnumerable<JObject> items)
        {
            return new JArray(items.Select(o => o.DeepClone())).ToString(Formatting.None);
        }

        /// <summary>The object as JSON text without its server-side members, or "null".</summary>
        static string ObjectOrNull(JObject o, params string[] serverOnly)
        {
            if (o == null)
                return "null";
            return Public(o, serverOnly).ToString(Formatting.None);
        }

        static JObject Public(JObject o, params string[] serverOnly)
        {
            JObject copy = (JObject)o.DeepClone();
            foreach (string name in serverOnly)
                copy.Remove(name);
            return copy;
        }

        JObject Supplier(string kompId)
        {
            return store.Suppliers.FirstOrDefault(s => Store.Get(s, "kompId") == kompId) ?? store.Suppliers.FirstOrDefault();
        }

        // ---------------------------------------------------------------- keys

        /// <summary>A movement key "BeweId-KompID-KompTyp-dd.MM.yyyy[-...]" split at "-" ("/" taken as ".").</summary>
        static string[] Key(string key)
        {
            return key.Replace('/', '.').Split('-');
        }

        /// <summary>The head ID of a position ID: everything before the last "-" (the ArtID).</summary>
        static string HeadOf(string id)
        {
            if (id == null)
                return "";
            int dash = id.LastIndexOf('-');
            return dash < 0 ? id : id.Substring(0, dash);
        }

        /// <summary>BeweId (empty = any), KompID, KompTyp and Datum of a movement head or position.</summary>
        static bool IsMovement(JObject o, string beweId, string kompId, string kompTyp, string datum)
        {
            return (beweId == "" || Store.Get(o, "BeweId") == beweId)
                && Store.Get(o, "KompID") == kompId
                && Store.Get(o, "KompTyp") == kompTyp
                && Store.ParseDay(Store.Get(o, "Datum")) == Store.ParseDay(datum);
        }

        static bool IsSameMovement(JObject a, JObject b)
        {
            return Store.Get(a, "BeweId") == Store.Get(b, "BeweId")
                && IsMovement(a, Store.Get(b, "BeweId") ?? "", Store.Get(b, "KompID"), Store.Get(b, "KompTyp"), Store.Get(b, "Datum"));
        }

        static bool IsCustomer(JObject o, string kompId, string kompTyp)
        {
            return Store.Get(o, "KompID") == kompId && Store.Get(o, "KompTyp") == kompTyp;
        }

        /// <summary>"/" in the ID and Datum of a movement object becomes ".", as the client's keys use dd.MM.yyyy.</summary>
        static void NormaliseDates(JObject o)
        {
            foreach (string name in new[] { "ID", "Datum" })
            {
                string value = Store.Get(o, name);
                if (value != null && value.Contains('/'))
                    Store.Set(o, name, value.Replace('/', '.'));
            }
        }

        // ---------------------------------------------------------------- login and master data

        string ConnectUser(JObject request)
        {
            JObject user = store.FindUser(Store.Get(request, "Id"));
            if (user == null)
                return "-1";
            if (Store.Get(user, "Pwd") != Store.Get(request, "Pwd"))
                return "0";
            if (Store.GetBool(user, "Gesperrt"))
                return "-2";
            AddDevices(user, request);
            return "1";
        }

        string GetUser(string id)
        {
            JObject user = store.FindUser(id);
            if (user == null)
                return "null";
            JObject reply = Public(user, "Gesperrt");
            Store.Set(reply, "ListFbesTage", new JArray(FbesTage(user)));
            return reply.ToString(Formatting.None);
        }

        /// <summary>Weekdays (1 = Monday .. 7 = Sunday) with a standing order head FBEST-&lt;id&gt;-&lt;typ&gt;-&lt;n&gt; of the user's customer.</summary>
        IEnumerable<int> FbesTage(JObject user)
        {
            string kompId = Store.Get(user, "ConnectKompId");
            string kompTyp = Store.Get(user, "ConnectKompTyp");
            return store.FFMengeKopf
                .Where(k => Store.Get(k, "BeweId") == "FBEST" && IsCustomer(k, kompId, kompTyp))
                .Select(k => int.TryParse(Store.Get(k, "Nr"), out int nr) ? nr : 0)
                .Where(nr => nr >= 1 && nr <= 7)
                .Distinct()
                .OrderBy(nr => nr)
                .ToList();
        }

        string GetPreisKomp(string key)
        {
            string[] part = Key(key);   // KompID-KompTyp
            return List(store.Preise.Where(p => Store.Get(p, "KompId") == part[0] && Store.Get(p, "KompTyp") == part[1]));
        }

        // ---------------------------------------------------------------- orders, returns, delivery notices

        string GetBewegungKopfStatus0(string key)
        {
            string[] part = Key(key);   // BeweId(may be empty)-KompID-KompTyp-von-bis
            DateTime? von = Store.ParseDay(part[3]);
            DateTime? bis = Store.ParseDay(part[4]);
            return List(store.BeweKopf.Where(h =>
            {
                DateTime? datum = Store.ParseDay(Store.Get(h, "Datum"));
                return (part[0] == "" || Store.Get(h, "BeweId") == part[0])
                    && IsCustomer(h, part[1], part[2])
                    && Store.Get(h, "Status") == "0"
                    && datum >= von && datum <= bis;
            }));
        }

        JObject FindKopf(string key)
        {
            string[] part = Key(key);   // BeweId-KompID-KompTyp-Datum
            return store.BeweKopf.FirstOrDefault(h => IsMovement(h, part[0], part[1], part[2], part[3]));
        }

        string GetBewegungKopf(string key)
        {
            return ObjectOrNull(FindKopf(key));
        }

        string GetBewegung(string key)
        {
            string[] part = Key(key);   // BeweId(empty = every kind of that day)-KompID-KompTyp-Datum
            return List(store.BewePos.Where(p => IsMovement(p, part[0], part[1], part[2], part[3])));
        }

        string GetImportLock(string key)
        {
            JObject kopf = FindKopf(key);
            return kopf == null || Store.GetBool(kopf, "KzImportLock") ? "true" : "false";
        }

        string GetBewegungKopfMonat(string key)
        {
            string[] part = Key(key);   // BeweId-KompID-KompTyp-MM.yyyy
            return List(store.BeweKopf.Where(h =>
            {
                DateTime? datum = Store.ParseDay(Store.Get(h, "Datum"));
                return (part[0] == "" || Store.Get(h, "BeweId") == part[0])
                    && IsCustomer(h, part[1], part[2])
                    && datum != null && datum.Value.ToString("MM.yyyy", CultureInfo.InvariantCulture) == part[3];
            }));
        }

        /// <summary>Stores a head as sent; the supplier's own flags ConnectStatus and KzImportLock stay as stored.</summary>
        string ImportBewegungKopf(JObject kopf)
        {
            NormaliseDates(kopf);
            if (string.IsNullOrEmpty(Store.Get(kopf, "ID")))
                Store.Set(kopf, "ID", Store.Get(kopf, "BeweId") + "-" + Store.Get(kopf, "KompID") + "-" + Store.Get(kopf, "KompTyp") + "-" + Store.Get(kopf, "Datum"));
            int index = store.BeweKopf.FindIndex(h => IsSameMovement(h, kopf));
            if (index < 0)
            {
                store.BeweKopf.Add(kopf);
                return "1";
            }
            JObject old = store.BeweKopf[index];
            foreach (string serverOwned in new[] { "ConnectStatus", "KzImportLock" })
            {
                JToken value = old.GetValue(serverOwned, StringComparison.OrdinalIgnoreCase);
                if (value != null)
                    Store.Set(kopf, serverOwned, value.DeepClone());
            }
            store.BeweKopf[index] = kopf;
            return "1";
        }

        /// <summary>The complete list of one head's positions: replaces what was stored for that head.</summary>
        string ImportBewegung(JArray list)
        {
            List<JObject> positions = list.Children<JObject>().ToList();
            foreach (JObject pos in positions)
                NormaliseDates(pos);
            foreach (JObject pos in positions)
                store.BewePos.RemoveAll(p => IsSameMovement(p, pos));
            store.BewePos.AddRange(positions);
            return "1";
        }

        string DeleteBewegung(string key)
        {
            string[] part = Key(key);   // BeweId-KompID-KompTyp-Datum
            if (part[0] == "")
                return "0";
            store.BeweKopf.RemoveAll(h => IsMovement(h, part[0], part[1], part[2], part[3]));
            store.BewePos.RemoveAll(p => IsMovement(p, part[0], part[1], part[2], part[3]));
            return "1";
        }

        // ---------------------------------------------------------------- favourites and standing orders

        string GetFFMengeKopf(string key)
        {
            string[] part = Key(key);   // FAV|FBEST-KompID-KompTyp
            return List(store.FFMengeKopf
                .Where(k => Store.Get(k, "BeweId") == part[0] && IsCustomer(k, part[1], part[2]))
                .OrderBy(k => int.TryParse(Store.Get(k, "sequenz"), out int s) ? s : 0));
        }

        string ImportFavoritKopf(JObject kopf)
        {
            string id = Store.Get(kopf, "ID");
            int index = store.FFMengeKopf.FindIndex(k => Store.Get(k, "ID") == id);
            if (index < 0)
                store.FFMengeKopf.Add(kopf);
            else
                store.FFMengeKopf[index] = kopf;
            return "1";
        }

        /// <summary>The complete list of one head's positions (linked by ID prefix, not by Nr): replaces the stored ones.</summary>
        string ImportFavoritPos(JArray list)
        {
            List<JObject> positions = list.Children<JObject>().ToList();
            HashSet<string> heads = new HashSet<string>(positions.Select(p => HeadOf(Store.Get(p, "ID"))));
            store.FFMengePos.RemoveAll(p => heads.Contains(HeadOf(Store.Get(p, "ID"))));
            store.FFMengePos.AddRange(positions);
            return "1";
        }

        string DeleteFavorit(string id)
        {
            store.FFMengeKopf.RemoveAll(k => Store.Get(k, "ID") == id);
            store.FFMengePos.RemoveAll(p => HeadOf(Store.Get(p, "ID")) == id);
            return "1";
        }

        string SetHatFavorit(string text)
        {
            int dash = text.LastIndexOf('-');   // userId-0|1; the user id may hold "-"
            JObject user = dash < 0 ? null : store.FindUser(text.Substring(0, dash));
            if (user == null)
                return "0";
            Store.Set(user, "HatFavorite", text.Substring(dash + 1) == "1");
            return "1";
        }

        // ---------------------------------------------------------------- messages and feedback

        /// <summary>getNotif: the customer's messages and BB feedback; getFeedbackNotif: its BK feedback (to the app).</summary>
        string GetNotif(string key, bool feedbackToApp)
        {
            string[] part = Key(key);   // KompID-KompTyp
            return List(store.Notifications.Where(n => IsCustomer(n, part[0], part[1]) && (Store.Get(n, "Typ") == "BK") == feedbackToApp));
        }

        /// <summary>Read and deleted marks changed by the user.</summary>
        string ImportListNotif(JArray list)
        {
            foreach (JObject changed in list.Children<JObject>())
            {
                Store.Set(changed, "KzImport", true);
                JObject stored = store.Notifications.FirstOrDefault(n => Store.Get(n, "ID") == Store.Get(changed, "ID"));
                if (stored == null)
                {
                    store.Notifications.Add(changed);
                    continue;
                }
                foreach (string name in new[] { "KzGelesen", "KzGeloescht", "LA_Datum" })
                {
                    JToken value = changed.GetValue(name, StringComparison.OrdinalIgnoreCase);
                    if (value != null)
                        Store.Set(stored, name, value.DeepClone());
                }
            }
            return "1";
        }

        /// <summary>
        /// A new feedback (BB through importNotif, BK through importZalnovioNotif). The client numbers
        /// it from the BB/BK sequences it has seen, so its ID can repeat an older one: then it gets the
        /// next free sequence of that customer.
        /// </summary>
        string ImportNotif(JObject notif)
        {
            Store.Set(notif, "KzImport", true);
            string id = Store.Get(notif, "ID");
            JObject same = store.Notifications.FirstOrDefault(n => Store.Get(n, "ID") == id);
            if (same != null)
            {
                if (Store.Get(same, "Betreff") == Store.Get(notif, "Betreff") && Store.Get(same, "Message") == Store.Get(notif, "Message"))
                {
                    store.Notifications[store.Notifications.IndexOf(same)] = notif;
                    return "1";
                }
                long next = store.Notifications
                    .Where(n => IsCustomer(n, Store.Get(notif, "KompID"), Store.Get(notif, "KompTyp")))
                    .Select(n => long.TryParse(Store.Get(n, "sequenz"), out long s) ? s : 0)
                    .DefaultIfEmpty(0).Max() + 1;
                Store.Set(notif, "sequenz", next);
                Store.Set(notif, "ID", HeadOf(id) + "-" + next);
            }
            store.Notifications.Add(notif);
            return "1";
        }

        // ---------------------------------------------------------------- account

        string ChangeUserPwd(JObject renew)
        {
            JObject user = store.FindUser(Store.Get(renew, "UserName"));
            string newPwd = Store.Get(renew, "NewPwd");
            if (user == null || Store.Get(user, "Pwd") != Store.Get(renew, "OldPwd") || string.IsNullOrEmpty(newPwd))
                return "0";
            Store.Set(user, "Pwd", newPwd);
            Store.Set(user, "KZChangePassword", false);
            return "1";
        }

        /// <summary>Sets a new password for the user with that e-mail and prints it in place of sending a mail.</summary>
        string ForgotPassword(string mail)
        {
            JObject user = store.Users.FirstOrDefault(u => string.Equals(Store.Get(u, "KontaktEmail")?.Trim(), mail.Trim(), StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                log("forgotPassword: no user with e-mail " + mail);
                return "0";
            }
            string pwd = "Neu" + random.Next(10000, 100000);   // 8 characters, an upper-case letter and digits
            Store.Set(user, "Pwd", pwd);
            Store.Set(user, "KZChangePassword", true);
            log("forgotPassword: new password for " + Store.Get(user, "Id") + ": " + pwd);
            return "1";
        }

        string ImportGeraet(JObject request)
        {
            JObject user = store.FindUser(Store.Get(request, "Id"));
            if (user == null)
                return "0";
            AddDevices(user, request);
            return "1";
        }

        /// <summary>Records the devices (push tokens) of a request's ListGeraet with the user, one per id.</summary>
        static void AddDevices(JObject user, JObject request)
        {
            JArray sent = request.GetValue("ListGeraet", StringComparison.OrdinalIgnoreCase) as JArray;
            if (sent == null)
                return;
            JArray devices = user.GetValue("ListGeraet", StringComparison.OrdinalIgnoreCase) as JArray;
            if (devices == null)
            {
                devices = new JArray();
                Store.Set(user, "ListGeraet", devices);
            }
            foreach (JObject device in sent.Children<JObject>())
            {
                string id = Store.Get(device, "id");
                if (string.IsNullOrEmpty(id))
                    continue;
                JObject known = devices.Children<JObject>().FirstOrDefault(d => Store.Get(d, "id") == id);
                if (known != null)
                    known.Replace(device.DeepClone());
                else
                    devices.Add(device.DeepClone());
            }
        }

        string ImportUserDatenschutzDatum(string id)
        {
            JObject user = store.FindUser(id);
            if (user == null)
                return "0";
            Store.Set(user, "Datenschutz_datum", store.Day(0));
            return "1";
        }
    }
}
