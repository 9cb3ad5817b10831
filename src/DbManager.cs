/*
 * Sends requests to a socket server and handles its replies for the app's data: login, user,
 * customer, master data, prices, movements, favourites and notifications. Every outgoing message
 * is a JSON object with one key, the server function name plus "#" plus the current customer ID,
 * whose value is itself a JSON string. Send opens a new socket for each message and passes the
 * reply to ManageData, which queues OnIncomingData onto the main thread. OnIncomingData picks a
 * handler by the reply's first key. Several handlers fire the next request, so a successful login
 * runs a fixed chain from getUser through to getAllArtikel. Socket errors only set a flag, and
 * Update turns it into a message on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Linq;
using Doozy.Engine.UI;

public class DbManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance. Views call requests through it; it is not checked for
    /// duplicates.
    /// </summary>
    public static DbManager Instance;

	/// <summary>
	/// Host used by Send. It is replaced by setConnectionAdress or setServerAdress and falls back
	/// to m_defaultServerAddress.
	/// </summary>
	private string m_serverAddress = "app.server.example";
	private string m_defaultServerAddress = "app.server.example";
	/// <summary>
	/// Send builds the endpoint as m_serverAddress + ":" + m_port + "/" + m_listener.
	/// </summary>
	private int m_port = 31121;
	private string m_listener = "ZalnoVioDBListener";

	/// <summary>
	/// Login name and password of the current session. They are stored locally and reused when the
	/// getUser reply or a password change arrives.
	/// </summary>
	private string m_currentUser = "";
	/// <summary>
	/// Holds the new password between changePwd and the changeUserPwd reply, which either keeps it
	/// or resets it to the user's stored password.
	/// </summary>
	private string m_currentPWD = "";
	/// <summary>
	/// True while the start-up load chain runs. The getBewegungKopfStatus0 handler then goes on to
	/// load the articles, and getLastImportDatum sends nothing. The getAllArtikel handler sets it
	/// to false, and a changed master-data date sets it back to true.
	/// </summary>
	private bool m_onStart = true;
	/// <summary>
	/// Set by socket callbacks and read in Update, so the error message is shown from Unity's frame
	/// loop rather than from inside the callback.
	/// </summary>
	private bool m_OnError = false;
    
    /// <summary>
    /// Customer prices from the getPreisKomp reply. They stay null until that reply arrives, and
    /// article prices are filled in only when it is non-null.
    /// </summary>
    private List<KundePreise> AllePreise;

	/// <summary>
	/// Sets the shared instance before choosing the server address, so other components' Start
	/// methods can already use Instance.
	/// </summary>
	void Awake()
	{
		Instance = this;
		setConnectionAdress();
	}

	/// <summary>
	/// Several errors raised before the next frame collapse into a single message, because the flag
	/// is cleared before the popup is shown.
	/// </summary>
	void Update()
	{

		if (m_OnError)
		{
			m_OnError = false;
			// Pending popups, such as a wait indicator, are cleared first so the error message is
			// not queued behind them.
			UIPopupManager.ClearQueue(false);
			Utils.ShowMeldung("Ein Fehler ist aufgetreten!", "Kommunikation mit dem Server ist fehlgeschlagen!", true);
		}

	}
	/// <summary>
	/// A stored address is used only when it is non-empty and the use_server_adress preference is
	/// 1. Otherwise the default host is restored.
	/// </summary>
	public void setConnectionAdress()
	{
		if (PlayerPrefs.GetString("server_adress", "") != "" && PlayerPrefs.GetInt("use_server_adress",0) == 1)
		{
			m_serverAddress = PlayerPrefs.GetString("server_adress", "");
		}
		else
		{
			m_serverAddress = m_defaultServerAddress;
		}
	}

	/// <summary>
	/// Starts the login chain. The request carries the user ID, the password and one device entry
	/// holding the current token and the time of the call. The reply arrives later under the key
	/// "connectUser".
	/// </summary>
	public void ConnectUser(string p_user , string p_pwd)
	{
		
		try {
			User l_data = new User();
			l_data.Id = p_user;
			l_data.Pwd = p_pwd;

			l_data.ListGeraet = new List<Geraet>();
			Geraet l_geraet = new Geraet();
			l_geraet.Id = DALSALINConstant.CurrentToken;
			l_geraet.LA_Datum = DateTime.Now;
			l_data.ListGeraet.Add(l_geraet);
			// Remembered before sending, so the connectUser and getUser handlers can store exactly
			// these credentials once the server accepts them.
			m_currentUser = p_user;
			m_currentPWD = p_pwd;

			// This object is serialized on its own and then wrapped as a string value, so the
			// server receives JSON nested inside JSON.
			string l_userJSON = JsonConvert.SerializeObject(l_data, new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			Dictionary<string, string> message = new Dictionary<string, string>{
			{ "connectUser#"+DALSALINConstant.CurrentKundeID.ToString(), l_userJSON }};

			string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data);

		}
		catch (Exception e)
		{
		}
		
	}

	/// <summary>
	/// Asks for the full record of the user remembered at login. Its reply sets CurrentUser and
	/// continues the chain with getAppInfo.
	/// </summary>
	public void GetUser()
	{
		sendFunction("getUser" , m_currentUser);
	}
	/// <summary>
	/// The requested app name is a fixed literal. The reply stores CurrentAppInfo and then asks for
	/// the customer.
	/// </summary>
	public void getAppInfo()
	{
		sendFunction("getAppInfo", "BackBest");
	}
	public void GetAllArtikel()
	{
		sendFunction("getAllArtikel" , "");
	}
	public void getBewegungPos(string p_id)
	{
		sendFunction("getBewegung" , p_id);
	}
	/// <summary>
	/// The parameter is the four parts joined with "-". For example "BEST", 5, "K" and a date d
	/// give "BEST-5-K-" followed by d. It shows the wait indicator, which the reply handling is
	/// expected to clear.
	/// </summary>
	public void getBewegung(string p_bewe_id , string p_komp_typ , int p_komp_id , string p_datum)
	{
		Utils.showWait();
		sendFunction("getBewegungKopf" , p_bewe_id + "-" + p_komp_id.ToString() + "-" +p_komp_typ + "-" + p_datum);
	}
	/// <summary>
	/// Uses the same "-" joined key as getBewegung. The reply value is parsed by Utils.StringParse
	/// and passed to BewegungView.doReopen.
	/// </summary>
	public void getImportLock(string p_bewe_id, string p_komp_typ, int p_komp_id, string p_datum)
	{
		Utils.showWait();
		sendFunction("getImportLock", p_bewe_id + "-" + p_komp_id.ToString() + "-" + p_komp_typ + "-" + p_datum);
	}

	/// <summary>
	/// The reply is a list of headers handed to the date picker to mark days that have movements.
	/// </summary>
	public void getAllMonatBewegungKopf(string p_bewe_id , string p_komp_typ , int p_komp_id , string p_datum)
	{
		Utils.showWait();
		sendFunction("getBewegungKopfMonat", p_bewe_id + "-" + p_komp_id.ToString() + "-" + p_komp_typ + "-" + p_datum);
	}
	/// <summary>
	/// Adds a second date to the key, for example "", 5, "K", a and b give "-5-K-a-b" when the
	/// movement ID is empty. The wait indicator is optional so the start-up chain can use this
	/// without an extra popup.
	/// </summary>
	public void getAllBewegungKopfStatus0(string p_bewe_id, string p_komp_typ, int p_komp_id, string p_von_datum, string p_bis_datum, bool p_withAnimation)
	{
		if (p_withAnimation)
		{
			Utils.showWait();
		}
		sendFunction("getBewegungKopfStatus0", p_bewe_id + "-" + p_komp_id.ToString() + "-" + p_komp_typ + "-" + p_von_datum + "-" + p_bis_datum);
	}
	/// <summary>
	/// Requires CurrentUser to be loaded, because it reads ZalnovioKompId from it. The reply sets
	/// the current customer and its ID.
	/// </summary>
	public void GetZalnoVioKunde()
	{
		sendFunction("getZalnovioKunden", DALSALINConstant.CurrentUser.ZalnovioKompId.ToString());
	}
	public void GetStammdaten()
	{
		sendFunction("getStammdaten","");
	}
	/// <summary>
	/// Sends the user's linked component ID and type as "id-typ", for example 7 and "K" give "7-K".
	/// </summary>
	public void GetPreise()
	{
		sendFunction("getPreisKomp", DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp);
    }
	public void GetArtikelSonstigeAttribut()
	{
		sendFunction("getAllArtikelSonstigeAttribut", "");
	}

	public void PasswortVergessen(string p_mail)
	{
		sendFunction("forgotPassword", p_mail);
	}

	public void deleteFavorite(string p_id)
	{
		sendFunction("deleteFavorit" , p_id);
	}
	/// <summary>
	/// Updates the local flag first, then sends "userId-0" or "userId-1". Any value other than 1
	/// counts as false locally but is sent unchanged.
	/// </summary>
	public void setHatFavorite(int p_hatFavorite)
	{
		if (p_hatFavorite == 1)
		{
			DALSALINConstant.CurrentUser.HatFavorite = true;
		}
		else
		{
			DALSALINConstant.CurrentUser.HatFavorite = false;
		}
		sendFunction("setHatFavorit", DALSALINConstant.CurrentUser.Id + "-" + p_hatFavorite.ToString());
	}
	/// <summary>
	/// Builds the same user-and-device payload as ConnectUser, without a password, and sends it as
	/// importGeraet. The session credentials are not changed.
	/// </summary>
	public void setGereat(string p_user, string p_token)
	{
		User l_data = new User();
		l_data.Id = p_user;

		l_data.ListGeraet = new List<Geraet>();
		Geraet l_geraet = new Geraet();
		l_geraet.Id = p_token;
		l_geraet.LA_Datum = DateTime.Now;
		l_data.ListGeraet.Add(l_geraet);
		string l_userJSON = JsonConvert.SerializeObject(l_data, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "importGeraet#"+DALSALINConstant.CurrentKundeID.ToString(), l_userJSON }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// The old password comes from CurrentUser, and the new one is held in m_currentPWD until the
	/// changeUserPwd reply decides whether it is kept.
	/// </summary>
	public void changePwd(string p_pwd)
	{
		RenewPwd l_data = new RenewPwd();
		l_data.UserName = DALSALINConstant.CurrentUser.Id;
		l_data.OldPwd = DALSALINConstant.CurrentUser.Pwd;
		l_data.NewPwd = p_pwd;
		m_currentPWD = p_pwd;
		string l_pwdJSON = JsonConvert.SerializeObject(l_data, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "changeUserPwd#"+DALSALINConstant.CurrentKundeID.ToString(), l_pwdJSON }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// The creator and creation time are set only when no creator exists yet, so saving again keeps
	/// them. The last-change user and time are updated on every save.
	/// </summary>
	public void SaveFavoriteKopf(FFMengeKopf p_kopf)
	{
		if (Utils.IsnullOrEmpty(p_kopf.Benu_EA))
		{
			p_kopf.Benu_EA = DALSALINConstant.CurrentUser.Id;
			p_kopf.EA_Datum = DateTime.Now;
		}
		p_kopf.Benu_LA = DALSALINConstant.CurrentUser.Id;
		p_kopf.LA_Datum = DateTime.Now;

		string l_kopfJSON = JsonConvert.SerializeObject(p_kopf, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "importFavoritKopf#"+DALSALINConstant.CurrentKundeID.ToString(), l_kopfJSON }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// Sends the positions as one list without changing their audit fields.
	/// </summary>
	public void SaveFavoritePos(List<FFMengePos> p_pos)
	{
		string l_posJSON = JsonConvert.SerializeObject(p_pos, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "importFavoritPos#"+DALSALINConstant.CurrentKundeID.ToString(), l_posJSON }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// An empty list sends nothing at all.
	/// </summary>
	public void SaveNotif(List<Notification> p_list)
	{
		if (p_list.Count != 0)
		{
			string l_posJSON = JsonConvert.SerializeObject(p_list, new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			Dictionary<string, string> message = new Dictionary<string, string>{
			{ "importListNotif#"+DALSALINConstant.CurrentKundeID.ToString(), l_posJSON }};

			string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data);
		}
	}
	/// <summary>
	/// Notifications with Typ "BK" go to importZalnovioNotif, and all others go to importNotif.
	/// </summary>
	public void SaveNotif(Notification p_notif)
	{
		string function_name = "importNotif";
		if (p_notif.Typ == "BK")
		{
			function_name = "importZalnovioNotif";
		}
		string l_posJSON = JsonConvert.SerializeObject(p_notif, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ function_name+"#"+DALSALINConstant.CurrentKundeID.ToString(),l_posJSON}};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// A non-empty position list sends the header and then the positions as two messages over two
	/// separate sockets. Nothing here waits for the first to finish before the second starts. An
	/// empty list deletes the movement instead.
	/// </summary>
	public void SaveBewegung(BeweKopf p_kopf, List<BewePos> p_list)
	{

		// The header's audit fields are updated only on this path. The delete path leaves them
		// untouched.
		if (p_list.Count != 0)
		{
			if (Utils.IsnullOrEmpty(p_kopf.Benu_EA))
			{
				p_kopf.Benu_EA = DALSALINConstant.CurrentUser.Id;
				p_kopf.EA_Datum = DateTime.Now;
			}
			p_kopf.Benu_LA = DALSALINConstant.CurrentUser.Id;
			p_kopf.LA_Datum = DateTime.Now;

			string l_kopfJSON = JsonConvert.SerializeObject(p_kopf, new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			Dictionary<string, string> message = new Dictionary<string, string>{
			{ "importBewegungKopf#"+DALSALINConstant.CurrentKundeID.ToString(), l_kopfJSON }};

			string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data);

			string l_posJSON = JsonConvert.SerializeObject(p_list, new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			Dictionary<string, string> message2 = new Dictionary<string, string>{
			{ "importBewegung#"+DALSALINConstant.CurrentKundeID.ToString(), l_posJSON }};

			string json_data2 = JsonConvert.SerializeObject(message2, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data2);
		}

		else
		{
			// The delete key is "BeweId-KompID-KompTyp-Datum" with "/" in the date replaced by
			// ".". For example "RET", 5, "K", "1/2/3" give "RET-5-K-1.2.3". It is serialized as a
			// JSON string.
			string l_del = JsonConvert.SerializeObject(p_kopf.BeweId + "-" + p_kopf.KompID.ToString() + "-" + p_kopf.KompTyp  + "-" + p_kopf.Datum.Replace("/","."), new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			Dictionary<string, string> message = new Dictionary<string, string>{
			{ "deleteBewegung#"+DALSALINConstant.CurrentKundeID.ToString(), l_del }};

			string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data);
		}
	
	}
	/// <summary>
	/// Builds the same delete key as the empty-list branch of SaveBewegung.
	/// </summary>
	public void DeleteBewegung(BeweKopf p_kopf)
	{
		string l_del = JsonConvert.SerializeObject(p_kopf.BeweId + "-" + p_kopf.KompID.ToString() + "-" + p_kopf.KompTyp + "-" + p_kopf.Datum.Replace("/", "."), new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "deleteBewegung#"+DALSALINConstant.CurrentKundeID.ToString(), l_del }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}
	/// <summary>
	/// The reply goes to the favourites list or the favourite picker, depending on
	/// DALSALINConstant.FavoriteAuswahl at the time the reply is handled.
	/// </summary>
	public void getAllFFKopf(string p_id)
	{
		Utils.showWait();
		sendFunction("getFFMengeKopf" , p_id);
	}
	public void getAllFFPos(string p_id)
	{
		Utils.showWait();
		sendFunction("getFFMengePos" , p_id);
	}
	/// <summary>
	/// The filter is the user's linked component as "id-typ". The reply fills NotificationView.
	/// </summary>
	public void getNotification(bool p_showWait)
	{
		if (p_showWait)
		{
			Utils.showWait();
		}
		sendFunction("getNotif", DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp);
	}
	/// <summary>
	/// Uses the same "id-typ" filter as getNotification, and its reply goes to the same view
	/// method.
	/// </summary>
	public void getNotificationZurApp(bool p_showWait)
	{
		if (p_showWait)
		{
			Utils.showWait();
		}
		sendFunction("getFeedbackNotif", DALSALINConstant.CurrentUser.ConnectKompId.ToString() + "-" + DALSALINConstant.CurrentUser.ConnectKompTyp);
	}
	/// <summary>
	/// Does nothing while the customer ID is -1 or the start-up load is still running. A reply with
	/// a changed date restarts the whole load chain.
	/// </summary>
	public void getLastImportDatum()
	{
		if (DALSALINConstant.CurrentKundeID != -1 && !m_onStart)
		{
			sendFunction("getLastImportStammdatenDatum", "");
		}
	}

	/// <summary>
	/// Shared path for requests with a single string parameter. It logs the call, then wraps the
	/// parameter as a JSON string under "function#customerID".
	/// </summary>
	private void sendFunction(string p_function, string p_param)
	{
		if (Utils.IsnullOrEmpty(p_param))
		{
			LoadDataView.Instance.Debug(p_function);
		}
		else
		{
			LoadDataView.Instance.Debug(p_function + ":" + p_param);
		}

		Debug.Log(p_function);
		if (!Utils.IsnullOrEmpty(p_param))
		{
			// A non-empty parameter is sent as a quoted JSON string. For example "u1" becomes
			// "\"u1\"", giving {"getUser#42":"\"u1\""} for customer 42.
			string l_paramJSON = JsonConvert.SerializeObject(p_param, new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			Dictionary<string, string> message = new Dictionary<string, string>{
			{ p_function+"#"+DALSALINConstant.CurrentKundeID.ToString(), l_paramJSON }};

			string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data);
		}
		else
		{
			// A null or empty parameter is sent as an empty value with no quotes, for example
			// {"getAllArtikel#42":""}.
			Dictionary<string, string> message = new Dictionary<string, string>{
			{ p_function+"#"+DALSALINConstant.CurrentKundeID.ToString(), "" }};

			string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

			Send(json_data);

		}
	}
	/// <summary>
	/// Always uses importNotif, whatever the notification type; only SaveNotif(Notification)
	/// switches on Typ.
	/// </summary>
	public void SaveNotification(Notification p_pos)
	{
		string l_posJSON = JsonConvert.SerializeObject(p_pos, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "importNotif#"+DALSALINConstant.CurrentKundeID.ToString(), l_posJSON }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// Sends only the current user's ID. The reply key has an empty handler in OnIncomingData.
	/// </summary>
	public void ImportUserDatenschutzDatum()
	{
		string l_userJSON = JsonConvert.SerializeObject(DALSALINConstant.CurrentUser.Id, new Newtonsoft.Json.JsonSerializerSettings
		{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
		Dictionary<string, string> message = new Dictionary<string, string>{
			{ "ImportUserDatenschutzDatum#"+DALSALINConstant.CurrentKundeID.ToString(), l_userJSON }};

		string json_data = JsonConvert.SerializeObject(message, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

		Send(json_data);
	}

	/// <summary>
	/// Runs on the main thread through ManageData. Only the first key of the reply decides the
	/// handler, and its value is deserialized by that handler. Any exception, whether from bad
	/// JSON, a null instance or a view call, ends in the connection error message.
	/// </summary>
	private void OnIncomingData(string data)
	{
		try
		{
			var de_data = JsonConvert.DeserializeObject<Dictionary<string, string>>(data, new Newtonsoft.Json.JsonSerializerSettings
			{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			// An empty object is ignored, so no handler runs and no popup is cleared.
			if (de_data.Count > 0)
			{
				var first_Key = de_data.First().Key;
				LoadDataView.Instance.Debug("IncomingData: " + first_Key);
				Debug.Log("IncomingData -- " + first_Key + " --- ");
				switch (first_Key)
				{
					case "ImportUserDatenschutzDatum":
						{
						
							break;
						}
					// Builds the list of orderable articles. First it sorts the KzBackBest
					// articles. When the user orders from a product range, it removes articles
					// that share no range ID with the user. It then removes articles that have a
					// lock with no end date whose start is today or earlier. Finally it sorts what
					// remains again and adds customer prices.
					case "getAllArtikel":
						{

							List<Artikel> l_Data = JsonConvert.DeserializeObject<List<Artikel>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });

							// If CurrentArtSort matches none of the four keys below,
							// AlleSortedArtikel keeps its earlier value.
							DALSALINConstant.CurrentTmpArtSort = DALSALINConstant.CurrentArtSort;
							if (DALSALINConstant.CurrentArtSort == "BEZ_ASC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Bezeichnung
																select x;
							}
							else if (DALSALINConstant.CurrentArtSort == "ID_ASC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Id ascending
																select x;
							}
							else if (DALSALINConstant.CurrentArtSort == "BEZ_DESC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Bezeichnung descending
																select x;
							}
							else if (DALSALINConstant.CurrentArtSort == "ID_DESC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Id descending
																select x;
							}

							// An article stays only when at least one of its range IDs equals one
							// of the user's. Articles without any range list are always removed
							// here.
							if (DALSALINConstant.CurrentUser.KzSortimentBestellung && DALSALINConstant.CurrentUser.ListSortiment != null)
							{
								foreach (var l_art in DALSALINConstant.AlleSortedArtikel)
								{
									bool l_found = false;
									if (l_art.ListSortiment != null)
									{
										foreach (var l_sort in l_art.ListSortiment)
										{
											foreach (var l_user_sort in DALSALINConstant.CurrentUser.ListSortiment)
											{
												if (l_sort.Id == l_user_sort.Id)
												{
													l_found = true;
													break;
												}
											}
											if (l_found)
											{
												break;
											}
										}
									}
									if (!l_found)
									{
										l_Data.Remove(l_art);
									}
								}
							}

							// Only locks whose gilt_bis is empty count. Such a lock blocks the
							// article once gilt_ab is today or earlier, so a lock with an end date
							// never removes an article here.
							foreach (var l_art in from x in DALSALINConstant.AlleSortedArtikel
												  where x.ListSperre != null
												  select x)
							{
								bool l_found = false;
								if (l_art.ListSperre != null)
								{
									foreach (var l_Sperre in l_art.ListSperre)
									{
										if (Utils.IsnullOrEmpty(l_Sperre.gilt_bis) && Utils.DateTimeParse(l_Sperre.gilt_ab) <= DateTime.Today)
										{
											l_found = true;
											break;
										}
									}
								}
								if (l_found)
								{
									l_Data.Remove(l_art);
								}
							}

							// Rebuilt from the pruned l_Data so the final sorted list matches the
							// current sort key.
							if (DALSALINConstant.CurrentArtSort == "BEZ_ASC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Bezeichnung
																select x;
							}
							else if (DALSALINConstant.CurrentArtSort == "ID_ASC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Id ascending
																select x;
							}
							else if (DALSALINConstant.CurrentArtSort == "BEZ_DESC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Bezeichnung descending
																select x;
							}
							else if (DALSALINConstant.CurrentArtSort == "ID_DESC")
							{
								DALSALINConstant.AlleSortedArtikel = from x in l_Data
																where x.KzBackBest
																orderby x.Id descending
																select x;
							}


							// Each matching price row overwrites art.Preis, so with several rows
							// for one article the last one wins. Articles with no row keep the
							// price they had.
							if (DALSALINConstant.CurrentUser.KzPreisAnzeigen && AllePreise != null)
							{
								foreach (var art in DALSALINConstant.AlleSortedArtikel)
								{
									foreach (var preis in from x in AllePreise
														  where x.ArtID == art.Id
														  select x)
									{
										art.Preis = preis.Preis;
									}
								}
							}

							// Ends the start-up phase before the article content is built, so
							// later status replies no longer reload articles.
							m_onStart = false;
								
							StartCoroutine(ArtikelSuchen.Instance.createArtikelContent());
							MainMenuView.Instance.ShowFirstTime();
							ViewManager.Instance.DataLoadView.Hide(true);
							break;
						}
					// Which view gets the header depends on the current screen flags. If a header
					// exists, its positions are requested next, using the header ID with any
					// "BEST" or "ELIEF" text removed; for example "BEST17" gives "17".
					case "getBewegungKopf":
						{
							if (DALSALINConstant.In_Lieferuebersicht)
							{
								LieferuebersichtView.Instance.SetBeweKopf(JsonConvert.DeserializeObject<BeweKopf>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
								getBewegungPos(LieferuebersichtView.Instance.getBeweKopfID().Replace("BEST", ""));
							}
							else if (DALSALINConstant.In_Elief)
							{
								BewegungView.Instance.setBeweKopf(JsonConvert.DeserializeObject<BeweKopf>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
								if (BewegungView.Instance.GetBeweKopf() != null)
								{
									getBewegungPos(BewegungView.Instance.getBeweKopfID().Replace("ELIEF", ""));
								}
								else
								{
									BewegungView.Instance.ClearPos();
								}
							}
							else
							{
								BewegungView.Instance.setBeweKopf(JsonConvert.DeserializeObject<BeweKopf>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
								if (BewegungView.Instance.GetBeweKopf() != null)
								{
									getBewegungPos(BewegungView.Instance.getBeweKopfID());
								}
								else
								{
									BewegungView.Instance.ClearPos();
								}
							}
							break;
						}
					case "getImportLock":
						{
							BewegungView.Instance.doReopen(Utils.StringParse(de_data.First().Value));
							break;
						}
					// Routes the positions to the same view that received the header under the
					// same flags.
					case "getBewegung":
						{
							if (DALSALINConstant.In_Lieferuebersicht)
							{
								LieferuebersichtView.Instance.setBewePos(JsonConvert.DeserializeObject<List<BewePos>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
							}
							else if (DALSALINConstant.In_Elief)
							{
								BewegungView.Instance.setEliefBewePos(JsonConvert.DeserializeObject<List<BewePos>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
							}
							else
							{
								BewegungView.Instance.setBewePos(JsonConvert.DeserializeObject<List<BewePos>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
							}
							break;
						}
					// The reply value is a status code: -2 means the account is deactivated, -1 an
					// unknown user, 0 a wrong password, 1 success and 9 an internal error. Any
					// other value shows no message and is only logged.
					case "connectUser":
						{
							switch (de_data.First().Value)
							{
								case "-2":
									{
										Utils.ShowMeldung("Anmeldung ist fehlgeschlagen", "Ihr Nutzungskonto beim Lieferanten ist deaktiviert! Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.", true);
										break;
									}
								case "-1":
									{
										Utils.ShowMeldung("Anmeldung ist fehlgeschlagen" , "Der Benutzername ist nicht registriert!" , true);
										break;
									}
								case "0":
								{

									Utils.ShowMeldung("Anmeldung ist fehlgeschlagen", "Der Passwort ist inkorrekt!", true);
									break;
								}
								case "1":
								{
									
									try
									{ 
										// The password is stored through Utils.Encrypt, and the
										// sort preference defaults to BEZ_ASC. If reading the
										// preferences throws, only the default sort is kept.
										PlayerPrefs.SetString("Last_Login", m_currentUser);
										PlayerPrefs.SetString("Last_Login_pwd", Utils.Encrypt(m_currentPWD));
										DALSALINConstant.CurrentArtSort = PlayerPrefs.GetString("bewe_sort", "BEZ_ASC");
									}
									catch (Exception e)
									{
										DALSALINConstant.CurrentArtSort = "BEZ_ASC";
									}

									// Swaps the login screen for the loading screen and hides all
									// other views before the data chain starts.
									ViewManager.Instance.LoginView.Hide(false);
									ViewManager.Instance.DataLoadView.Show(false);
									LoadDataView.Instance.showAnimation();

									ViewManager.Instance.InternetView.Hide(true);
									ViewManager.Instance.DatenschutzView.Hide(true);
									ViewManager.Instance.WarenkorbView.Hide(true);
									ViewManager.Instance.BewegungView.Hide(true);
									ViewManager.Instance.ArtikelSuchenView.Hide(true);
									ViewManager.Instance.ArtikelView.Hide(true);
									ViewManager.Instance.EinstellungView.Hide(true);
									ViewManager.Instance.EinstellungPosView.Hide(true);
									ViewManager.Instance.FavoriteKopfView.Hide(true);
									ViewManager.Instance.FavoritePosView.Hide(true);
									ViewManager.Instance.LieferuebersichtView.Hide(true);
									ViewManager.Instance.NotificationKopfView.Hide(true);
									ViewManager.Instance.NotificationPosView.Hide(true);
									ViewManager.Instance.FavoriteSummeView.Hide(true);
									ViewManager.Instance.BestelluhrzeitView.Hide(true);
									// Starts the load chain that continues through getAppInfo,
									// getZalnovioKunden, getStammdaten,
									// getAllArtikelSonstigeAttribut, getPreisKomp,
									// getBewegungKopfStatus0 and getAllArtikel.
									GetUser();
									break;
								}
								case"9":
								{
									Utils.ShowMeldung("Anmeldung ist fehlgeschlagen" , "Interner Fehler. Versuchen Sie es später" , true);
									break;
								}
							}
							Debug.Log("IncomingData -- " + de_data.First().Value + " --- ");
							break;
						}
					case "getUser":
						{
							DALSALINConstant.CurrentUser = JsonConvert.DeserializeObject<User>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
							// Builds a standard .NET numeric format string; for example 2 decimal
							// places give "N2".
							DALSALINConstant.PreisFormat = "N" + DALSALINConstant.CurrentUser.AnzahlPreisNachkomma.ToString();
							// Runs before the next request, so the accepted credentials are saved
							// locally even if a later step fails.
							setUserInLocalLogin();
							getAppInfo();
							break;
						}
					case "getZalnovioKunden":
						{
							DALSALINConstant.CurrentKunde = JsonConvert.DeserializeObject<ZalnoVioKunde>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
							// From here on, every outgoing key carries this customer's ID instead
							// of the earlier one.
							DALSALINConstant.CurrentKundeID = DALSALINConstant.CurrentKunde.KompId;
							EinstellungView.Instance.SetFirstTime();
							MainMenuView.Instance.setInfos();
							GetStammdaten();
							break;
						}
					case "getAppInfo":
						{
							DALSALINConstant.CurrentAppInfo = JsonConvert.DeserializeObject<AppInfo>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
							GetZalnoVioKunde();
							break;
						}
					case "getPreisKomp":
						{
							AllePreise = JsonConvert.DeserializeObject<List<KundePreise>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
							// Asks for open movements from AnzahlTagRet days before today up to 30
							// days ahead. For example, with AnzahlTagRet 14 the range is today
							// minus 14 days to today plus 30 days, and no wait animation is shown.
							getAllBewegungKopfStatus0("", DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, Utils.ToDEShortDateSting(DateTime.Today.AddDays(-DALSALINConstant.CurrentKunde.AnzahlTagRet)), Utils.ToDEShortDateSting(DateTime.Today.AddDays(30)), false);
							break;
						}
					// Splits the master data by Typ into article groups ("artgrp"), assignments
					// ("zd") and the "vege" entries, each ordered by Id.
					case "getStammdaten":
						{
							DALSALINConstant.AlleStammdaten = JsonConvert.DeserializeObject<List<Stammdaten>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
							DALSALINConstant.AlleArtikelGruppe = from x in DALSALINConstant.AlleStammdaten
															where x.Typ == "artgrp"
															orderby x.Id
															select x;
							DALSALINConstant.AlleArtikelZuordnung = from x in DALSALINConstant.AlleStammdaten
															   where x.Typ == "zd"
															   orderby x.Id
															   select x;
															   DALSALINConstant.AlleArtikelVege = from x in DALSALINConstant.AlleStammdaten
															   where x.Typ == "vege"
															   orderby x.Id
															   select x;
							GetArtikelSonstigeAttribut();
							break;
						}
					case "getAllArtikelSonstigeAttribut":
						{
							DALSALINConstant.AlleArtikelSonstigeAttribut = JsonConvert.DeserializeObject<List<ArtikelSonstigeAttribute>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
							GetPreise();
							break;
						}
					// A reply of 1 keeps the new password in the user record and local storage. A
					// reply of 0 or 9 resets m_currentPWD to the old password. Any other reply
					// changes nothing, so m_currentPWD keeps the new value.
					case "changeUserPwd":
						{
							switch (de_data.First().Value)
							{
								case "0":
									{
										m_currentPWD = DALSALINConstant.CurrentUser.Pwd;
										Utils.ShowMeldung("Passwort ändern", "Das Kennwort kann zurzeit nicht geändert werden.", true);
										break;
									}
								case "1":
									{
										DALSALINConstant.CurrentUser.Pwd = m_currentPWD;
										PlayerPrefs.SetString("Last_Login_pwd", Utils.Encrypt(DALSALINConstant.CurrentUser.Pwd));
										setUserInLocalLogin();
										Utils.ShowMeldung("Passwort ändern", "Das Kennwort wurde erfolgreich geändert.", true);
										break;
									}
								case "9":
									{
										m_currentPWD = DALSALINConstant.CurrentUser.Pwd;
										Utils.ShowMeldung("Passwort ändern", "Das Kennwort kann zurzeit nicht geändert werden.", true);
										break;
									}

							}
							break;
						}
					// The target view is chosen by DALSALINConstant.FavoriteAuswahl when the reply
					// is handled.
					case "getFFMengeKopf":
					{
						if (!DALSALINConstant.FavoriteAuswahl)
						{
							FavoriteKopfView.Instance.refresh(JsonConvert.DeserializeObject<List<FFMengeKopf>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
						}
						else
						{
							FavoriteAuswahl.Instance.refresh(JsonConvert.DeserializeObject<List<FFMengeKopf>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
						}
						break;
					}
					// When FavoriteKopie is set, the positions go to the copy in the favourites
					// header view. Otherwise they go to a copy into BewegungView when FBesKopie is
					// set, and to the favourite position view in any other case.
					case "getFFMengePos":
					{
						if (!DALSALINConstant.FavoriteKopie)
						{
							if (DALSALINConstant.FBesKopie)
							{
								BewegungView.Instance.kopieFbes(JsonConvert.DeserializeObject<List<FFMengePos>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
							}
							else
							{
								FavoritePosView.Instance.refresh(JsonConvert.DeserializeObject<List<FFMengePos>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
								{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
							}
						}
						else
						{
							FavoriteKopfView.Instance.KopiePos(JsonConvert.DeserializeObject<List<FFMengePos>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
							{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
						}
						break;
					}

					case "getBewegungKopfMonat":
					{
						DatePickerCreator.Instance.fillDataWithBewe(JsonConvert.DeserializeObject<List<BeweKopf>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
						{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
						break;
					}
					// Resets the three open-movement counters and counts again from the reply.
					// When the start-up phase is still running, it continues by loading the
					// articles.
					case "getBewegungKopfStatus0":
					{
						DALSALINConstant.AnzahlOffeneBest = 0;
						DALSALINConstant.AnzahlOffeneElief = 0;
						DALSALINConstant.AnzahlOffeneRet = 0;
						foreach (var l_kopf in JsonConvert.DeserializeObject<List<BeweKopf>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
						{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }))
						{
							if (l_kopf.BeweId == "BEST")
							{
								// An order counts when its date is today plus
								// getBestLimitTagToday() days or later. For example, a limit of 1
								// counts orders from tomorrow onward.
								if (Utils.DateTimeParse(l_kopf.Datum) >= DateTime.Today.AddDays(DALSALINConstant.CurrentKunde.getBestLimitTagToday()))
								{
									DALSALINConstant.AnzahlOffeneBest++;
								}
							}
							else if (l_kopf.BeweId == "ELIEF")
							{
								// A delivery counts only when it is for today and marked as
								// changed.
								if (Utils.DateTimeParse(l_kopf.Datum) == DateTime.Today && l_kopf.KzGeandert)
								{
									DALSALINConstant.AnzahlOffeneElief++;
								}
							}
							else if (l_kopf.BeweId == "RET")
							{
								// A return counts when its date lies within the last AnzahlTagRet
								// days and its ConnectStatus is not 2.
								if (Utils.DateTimeParse(l_kopf.Datum) >= DateTime.Today.AddDays(-DALSALINConstant.CurrentKunde.AnzahlTagRet) 
									&& l_kopf.ConnectStatus != 2)
								{
									DALSALINConstant.AnzahlOffeneRet++;
								}
							}
						}
						UIPopupManager.ClearQueue(false);
						MainMenuView.Instance.SetAnzahlBewe();
						if (m_onStart)
						{
							GetAllArtikel();
						}
						break;
					}
					case "getNotif":
					{
						NotificationView.Instance.setBewePos(JsonConvert.DeserializeObject<List<Notification>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
						{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
						break;
					}
					case "getFeedbackNotif":
					{
						NotificationView.Instance.setBewePos(JsonConvert.DeserializeObject<List<Notification>>(de_data.First().Value, new Newtonsoft.Json.JsonSerializerSettings
						{ ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
						break;
					}

					// The server's date has its quotes stripped before it is compared. If it
					// differs from the customer's LastImportDatum, the start flag is set again,
					// the article search is reset and the whole load chain restarts from GetUser.
					case "getLastImportStammdatenDatum":
					{
						if (Utils.StringParse(de_data.First().Value.Replace("\"", "")) != DALSALINConstant.CurrentKunde.LastImportDatum)
						{
							m_onStart = true;
							ArtikelSuchen.Instance.reinit();
							ViewManager.Instance.DataLoadView.Show(false);
							LoadDataView.Instance.showAnimation();
							GetUser();
						}
						break;
					}
					// Replies with unknown keys only clear pending popups such as the wait
					// indicator.
					default:
					{
						UIPopupManager.ClearQueue(false);
						break;
					}
				}
			}
		}
		catch(Exception e)
		{
			UIPopupManager.ClearQueue(false);
			Utils.ShowMeldung("Ein Fehler ist aufgetreten!", "Kommunikation ist zurzeit nicht möglich. Bitte überprüfen Sie ihre Internet Verbindung.", true);
		}
	}


	/// <summary>
	/// Finds the saved login whose encrypted user name equals Utils.Encrypt(m_currentUser), so
	/// matching depends on Encrypt giving the same output for the same input. The entry is updated
	/// or a new one is added, and the list is saved each time.
	/// </summary>
	private void setUserInLocalLogin()
	{
		if (DALSALINConstant.AlleLocalLogin != null && DALSALINConstant.AlleLocalLogin.Count > 0)
		{
			LocalLogin l_login = null;

			foreach (var l_log in from x in DALSALINConstant.AlleLocalLogin
								  where x.User == Utils.Encrypt(m_currentUser)
								  select x)
			{
				l_login = l_log;
				break;
			}

			if (l_login == null)
			{
				LocalLogin l_new_login = new LocalLogin();
				l_new_login.Pwd = Utils.Encrypt(m_currentPWD);
				l_new_login.User = Utils.Encrypt(m_currentUser);
				l_new_login.Name = DALSALINConstant.CurrentUser.Bezeichnung;
				DALSALINConstant.AlleLocalLogin.Add(l_new_login);
				Utils.saveLoginJson();
			}
			else
			{
				// The entry is removed and added again, which moves it to the end of the list.
				DALSALINConstant.AlleLocalLogin.Remove(l_login);
				l_login.Pwd = Utils.Encrypt(m_currentPWD);
				l_login.User = Utils.Encrypt(m_currentUser);
				l_login.Name = DALSALINConstant.CurrentUser.Bezeichnung;
				DALSALINConstant.AlleLocalLogin.Add(l_login);
				Utils.saveLoginJson();
			}
		}
		else
		{
			LocalLogin l_new_login = new LocalLogin();
			l_new_login.Pwd = Utils.Encrypt(m_currentPWD);
			l_new_login.User = Utils.Encrypt(m_currentUser);
			l_new_login.Name = DALSALINConstant.CurrentUser.Bezeichnung;
			DALSALINConstant.AlleLocalLogin.Add(l_new_login);
			Utils.saveLoginJson();
		}
	}
	/// <summary>
	/// An empty string restores the default host; any other value is used as given.
	/// </summary>
	public void setServerAdress(string p_adress)
	{
		if (p_adress != "")
		{
			m_serverAddress = p_adress;
		}
		else
		{
			m_serverAddress = m_defaultServerAddress;
		}
	}
	/// <summary>
	/// Each call opens its own socket. The data is sent once the socket is open, the first reply is
	/// handed to ManageData and the socket is then closed. Errors and abnormal closes only set
	/// m_OnError.
	/// </summary>
	private void Send(string data)
	{
		try
		{
			// The endpoint is built as the host, then ":31121/", then the listener name.
			HybridWebSocket.WebSocket ws = HybridWebSocket.WebSocketFactory.CreateInstance(m_serverAddress + ":" + m_port + "/" + m_listener, true);
			ws.OnOpen += () =>
			{
				ws.Send(System.Text.Encoding.UTF8.GetBytes(data));
			};

			ws.OnMessage += (byte[] msg) =>
			{
				String l_newMessage = System.Text.Encoding.UTF8.GetString(msg);
				ManageData(l_newMessage);
				// The socket is closed after the first message, so each request is expected to get
				// exactly one reply.
				ws.Close(HybridWebSocket.WebSocketCloseCode.Normal, null);
			};

			ws.OnError += (string errMsg) =>
			{

				LoadDataView.Instance.Debug(errMsg);
				Debug.LogError("WS error: " + errMsg);
				m_OnError = true;
			};

			// Normal and NoStatus closes are expected after a reply. Any other close code is
			// reported as a communication error.
			ws.OnClose += (HybridWebSocket.WebSocketCloseCode code) =>
			{
				switch (code)
				{
					case HybridWebSocket.WebSocketCloseCode.Normal:
						break;
					case HybridWebSocket.WebSocketCloseCode.NoStatus:
						break;
					default:
						Debug.Log("WS closed with code: " + code);
						m_OnError = true;
						break;
				}

			};

			ws.Connect();

		}
		catch (Exception e)
		{
			// A failure to create the socket is only written to the console. No popup is shown and
			// m_OnError is not set.
			Console.WriteLine("Cant open an WebSocket connection: " + e);
		}
	}
	/// <summary>
	/// Lets other components mark that the start-up load is running or has finished.
	/// </summary>
	public bool OnStart
	{
		get
		{
			return m_onStart;
		}
		set
		{
			m_onStart = value;
		}
	}
	/// <summary>
	/// Wraps the reply in an action queued on MainThreadDispatcher, so OnIncomingData and its view
	/// and PlayerPrefs calls run on Unity's main thread and not inside the socket callback.
	/// </summary>
	void ManageData(string data)
	{
		try
		{
			Action action = () =>
			{
				OnIncomingData(data);
			};
			MainThreadDispatcher.Instance().Enqueue(action);
		}
		catch (Exception e)
		{
			Debug.Log("OnIncomingData cant start: " + e);
		}
	}





}
