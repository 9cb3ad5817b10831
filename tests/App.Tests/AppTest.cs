using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// A job's test: the server stand-in in this process, the scene built as the start builds it,
    /// and the user's taps and typing given as the start's typed input.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly ZalnoVioDBListener Server;
        protected readonly List<string> ServerLog = new List<string>();
        readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));

        protected AppTest()
        {
            Server = ZalnoVioDBListener.Start();
            Server.Log = l => { lock (ServerLog) ServerLog.Add(l); };
            BuildScene();
        }

        /// <summary>A new start of the app (the app's files and settings stay).</summary>
        protected void BuildScene()
        {
            foreach (KeyValuePair<FieldInfo, object> f in s_initialStatics) f.Key.SetValue(null, f.Value);
            Scene.Build(m_dataPath);
        }

        /// <summary>The process-wide state of DALSALINConstant as the app starts with it.</summary>
        static readonly Dictionary<FieldInfo, object> s_initialStatics = new Dictionary<FieldInfo, object>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void KeepInitialStatics()
        {
            foreach (FieldInfo f in typeof(DALSALINConstant).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) s_initialStatics[f] = f.GetValue(null);
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(m_dataPath, true); }
            catch (IOException) { }
        }

        /// <summary>Runs typed-input commands; fails on a command error or an exception in the app.</summary>
        protected string Do(params string[] p_commands)
        {
            string l_all = "";
            foreach (string c in p_commands)
            {
                string l_out = Player.Execute(c);
                Assert.False(l_out.Contains("error:") || l_out.Contains("exception:"), c + "\n" + l_out);
                l_all += l_out;
            }
            return l_all;
        }

        protected static string Screen { get { return Player.ScreenText(); } }

        /// <summary>The last popup text the user was shown.</summary>
        protected static string LastPopup { get { return Player.Log.LastOrDefault(l => l.StartsWith("popup ")); } }

        /// <summary>The connection popup stores the stand-in's address; the login view switches it on.</summary>
        protected void Connect()
        {
            Do("tap LoginView.VerbindungClick",
               "type Verbindung.password <ADMIN_PASSWORD>",
               "type Verbindung.connectionString ws://127.0.0.1",
               "press OK");
            if (PlayerPrefs.GetInt("use_server_adress", 0) != 1) Do("tap LoginView.ServerAdressClick");
        }

        /// <summary>Logs in; the privacy notice (shown once to baecker1) is accepted.</summary>
        protected void Login(string p_user = "baecker1", string p_pwd = "Baecker2024")
        {
            Connect();
            Do("type LoginView.User " + p_user, "type LoginView.Pwd " + p_pwd, "tap LoginView.LoginClick");
            if (ViewManager.Instance.DatenschutzView.IsVisible)
                Do("scroll DatenschutzView.ScrollView 0", "wait 1.5", "tap DatenschutzView.OKClick");
        }

        /// <summary>A server record, read under the store's lock.</summary>
        protected JObject Stored(Func<ServerStandIn.Store, IEnumerable<JObject>> p_list, Func<JObject, bool> p_match)
        {
            lock (Server.Store.Sync) return p_list(Server.Store).FirstOrDefault(p_match);
        }

        protected string Day(int p_offset) { return Server.Today.AddDays(p_offset).ToString("dd.MM.yyyy"); }

        /// <summary>A day as the app shows it.</summary>
        protected string ShortDate(int p_offset) { return Server.Today.AddDays(p_offset).ToShortDateString(); }

        /// <summary>A stored movement head.</summary>
        protected JObject StoredKopf(string p_id) { return Stored(s => s.BeweKopf, h => ServerStandIn.Store.Get(h, "ID") == p_id); }

        /// <summary>The typed-input name of the visible row that shows article p_artId.</summary>
        protected static string Row(int p_artId)
        {
            var l_rows = Player.FindAll(typeof(ContentArtikelHolder)).Cast<ContentArtikelHolder>().ToList();
            int l_index = l_rows.FindIndex(r => r.Art_id.text == p_artId.ToString());
            Assert.True(l_index >= 0, "no row for article " + p_artId);
            return "ContentArtikelHolder#" + l_index;
        }
    }
}
