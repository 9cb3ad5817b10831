// Stand-in of the supplier's server ZalnoVioDBListener, written from the client's calls
// (src/DbManager.cs and the classes it sends and reads) and notes/protocol.md.
//
// The store: everything the server knows, one list of JSON objects per kind of record, loaded at
// start from data.json. The objects keep the client's JSON member names, so what the client sends
// is stored as it came and what is stored is sent back as it is.
//
// Dates in data.json are relative to the server's "today" (T), so the data fits any day:
//   "@0", "@+1", "@-2"    -> T, T+1, T-2 as dd.MM.yyyy, anywhere in a string
//                            ("BEST-1001-K-@+1" -> "BEST-1001-K-19.12.2026", "@0 06:00:00")
//   "@ISO0", "@ISO-3"     -> the same days as yyyy-MM-dd, for DateTime fields
//                            ("@ISO-3T16:20:00" -> "2026-12-15T16:20:00")
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public sealed class Store
    {
        /// <summary>Lock this to read or change the lists while the server runs.</summary>
        public readonly object Sync = new object();

        /// <summary>The server's today: the day the relative dates of data.json were resolved to.</summary>
        public DateTime Today { get; private set; }

        // One list per kind of record (the section names of data.json).
        public List<JObject> Suppliers { get; } = new List<JObject>();          // ZalnoVioKunde
        public List<JObject> AppInfos { get; } = new List<JObject>();           // AppInfo, with server-side "App" name
        public List<JObject> Users { get; } = new List<JObject>();              // User, with server-side "Gesperrt"
        public List<JObject> Stammdaten { get; } = new List<JObject>();         // Stammdaten (artgrp, zd, vege)
        public List<JObject> SonstigeAttribute { get; } = new List<JObject>();  // ArtikelSonstigeAttribute
        public List<JObject> Artikel { get; } = new List<JObject>();            // Artikel
        public List<JObject> Preise { get; } = new List<JObject>();             // KundePreise
        public List<JObject> BeweKopf { get; } = new List<JObject>();           // BeweKopf (BEST, RET, ELIEF)
        public List<JObject> BewePos { get; } = new List<JObject>();            // BewePos (BEST, RET, ELIEF, KK, RETK)
        public List<JObject> FFMengeKopf { get; } = new List<JObject>();        // FFMengeKopf (FAV, FBEST)
        public List<JObject> FFMengePos { get; } = new List<JObject>();         // FFMengePos
        public List<JObject> Notifications { get; } = new List<JObject>();      // Notification (messages, BB, BK)

        static readonly Regex DayToken = new Regex(@"@(ISO)?([+-]\d+|0(?!\d))");

        public static Store Load(string file, DateTime today)
        {
            Store store = new Store();
            store.Today = today.Date;
            JObject root = (JObject)Parse(File.ReadAllText(file));
            store.ResolveDays(root);
            store.Fill(root, "Suppliers", store.Suppliers);
            store.Fill(root, "AppInfos", store.AppInfos);
            store.Fill(root, "Users", store.Users);
            store.Fill(root, "Stammdaten", store.Stammdaten);
            store.Fill(root, "SonstigeAttribute", store.SonstigeAttribute);
            store.Fill(root, "Artikel", store.Artikel);
            store.Fill(root, "Preise", store.Preise);
            store.Fill(root, "BeweKopf", store.BeweKopf);
            store.Fill(root, "BewePos", store.BewePos);
            store.Fill(root, "FFMengeKopf", store.FFMengeKopf);
            store.Fill(root, "FFMengePos", store.FFMengePos);
            store.Fill(root, "Notifications", store.Notifications);
            return store;
        }

        void Fill(JObject root, string section, List<JObject> list)
        {
            if (root[section] is JArray items)
            {
                foreach (JObject item in items.Children<JObject>())
                    list.Add((JObject)item.DeepClone());
            }
        }

        void ResolveDays(JToken token)
        {
            if (token is JValue value && value.Type == JTokenType.String)
            {
                value.Value = DayToken.Replace((string)value.Value, m =>
                {
                    DateTime day = Today.AddDays(int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
                    return m.Groups[1].Success ? day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : FormatDay(day);
                });
            }
            foreach (JToken child in token.Children())
                ResolveDays(child);
        }

        /// <summary>T + offset as the client writes dates: dd.MM.yyyy.</summary>
        public string Day(int offset)
        {
            return FormatDay(Today.AddDays(offset));
        }

        public JObject FindUser(string id)
        {
            return Users.FirstOrDefault(u => string.Equals(Get(u, "Id"), id, StringComparison.OrdinalIgnoreCase));
        }

        // ---- helpers on JSON objects (member names compared without case, as Newtonsoft reads them)

        /// <summary>Parses JSON keeping strings as they are (no date conversion) and numbers with decimals as decimal.</summary>
        public static JToken Parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>A member as text ("1001", "true", "0.35"), or null when absent or null.</summary>
        public static string Get(JObject o, string name)
        {
            JToken t = o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null)
                return null;
            return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
        }

        public static bool GetBool(JObject o, string name)
        {
            return string.Equals(Get(o, name), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Sets a member, keeping the spelling of an existing one.</summary>
        public static void Set(JObject o, string name, JToken value)
        {
            JProperty p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (p != null)
                p.Value = value;
            else
                o[name] = value;
        }

        public static string FormatDay(DateTime day)
        {
            return day.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>A dd.MM.yyyy date ("/" taken as "."), or null.</summary>
        public static DateTime? ParseDay(string text)
        {
            DateTime day;
            if (text != null && DateTime.TryParseExact(text.Trim().Replace('/', '.'), new[] { "dd.MM.yyyy", "d.M.yyyy" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                return day;
            return null;
        }
    }
}
