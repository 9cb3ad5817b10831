using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DatePickerCreator : MonoBehaviour
{
	[Header("Navigation")]
    public Button PreviousYear;
    public Button PreviousMonth;
    public Button NextMonth;
    public Button NextYear;
    public TMP_Text TextMMyyyy;
    public TMP_InputField InputFieldDate;

	[Header("Liste Tage")]
	public Transform ContentList;
	public GameObject ContentPrefab;
	public GameObject ContentPrefabDummy;
	public GameObject ContentPrefabToday;

	public DatePickerHolder seledtedDate;

	private DatePickerController m_Controller;
	public static DatePickerCreator Instance;
	private string m_bewe_id = "";
	private DateTime SeletedDate;
	private DateTime initDate;
	private void Awake()
	{
		Instance = this;
    }

	void Update()
	{
		//Aktiviert den eingestellten Tage
		foreach (Transform child in ContentList)
		{
            if (child.GetComponent<DatePickerHolder>().getDatum().ToShortDateString() == initDate.ToShortDateString())
			{
                SelectButtonLater(child.gameObject);
            }
		}

    }

    public void fillData()
	{
		fillData(DateTime.Now);
	}

    public void init(DatePickerController p_controller,string p_datum,string p_bewe_id)
    {
        m_Controller = p_controller;
        m_bewe_id = p_bewe_id;
        if (Utils.IsnullOrEmpty(p_datum))
		{
            fillData();
		}
		else
		{
            fillData(Utils.DateTimeParse(p_datum));
        }
        initDate = Utils.DateTimeParse(p_datum);
    }

	/// <summary>
	/// Bewegungskappf hollen und in dem Kalender anzeigen
	/// </summary>
	/// <param name="p_datetime">heutiges Datum</param>
	public void fillData(DateTime p_datetime)
	{
		SeletedDate = p_datetime;
		InputFieldDate.text = SeletedDate.ToString("MMMM yyyy");
		TextMMyyyy.text = SeletedDate.ToString("MMMM yyyy");
		if (!Utils.IsnullOrEmpty(m_bewe_id))
		{
            DbManager.Instance.getAllMonatBewegungKopf(m_bewe_id, DALSALINConstant.CurrentUser.ConnectKompTyp, DALSALINConstant.CurrentUser.ConnectKompId, SeletedDate.ToString("MM.yyyy", new CultureInfo("de-DE")));
            return;
        }

		//Monat Format sshould be like "01.09.2022"
		DateTime monthStart = DateTime.Parse("01." + p_datetime.Month + "." + p_datetime.Year, new CultureInfo("de-DE"));

		//Nach dem Anfang des Monat
		while (monthStart.DayOfWeek != DayOfWeek.Monday)
		{
			//nicht anhalten bis der erste Tag im Datumsauswahl eine Montag ist
			monthStart = monthStart.AddDays(-1);
		}

		//Alle Tage werden von 1 bis 42 gezeigt, weil pro Monat max 42 Tao hat
		ChildKiller();
		for (int i = 0; i < 42; i++)
		{
			Instance.CreateContent(i, monthStart.AddDays(i), DALSALINConstant.BeweStatus.Keine);
		}
	}

	/// <summary>
	/// Alle Beww am Liste eintragen
	/// Es gibt drei verschiedene Form um Bewe anzuzeigen
	/// 
	/// 1.Bewe Status = abgeholt    Zeichen = ganze Rund
	/// 2.Bewe Status = freigegeben Zeichen = Rund nur der oben und unten haben eine Ausschnitt
	/// 3.sonst =  ganze Rund gepunktet
	/// </summary>
	/// <param name="p_listKopf"></param>
	public void fillDataWithBewe(List<BeweKopf> p_listKopf)
    {
        DateTime monthStart = DateTime.Parse("01." + SeletedDate.Month + "." + SeletedDate.Year, new CultureInfo("de-DE"));
        //Nach dem Anfang des Monat
        while (monthStart.DayOfWeek != DayOfWeek.Monday)
        {
            //nicht anhalten bis der erste Tag im Datumsauswahl eine Montag ist
            monthStart = monthStart.AddDays(-1);
        }
        ChildKiller();
        for (int i = 0; i < 42; i++)
        {
            DALSALINConstant.BeweStatus beweStatus = DALSALINConstant.BeweStatus.Keine;
            foreach (BeweKopf item in p_listKopf)
            {
                if (Utils.DateTimeParse(item.Datum)== monthStart.AddDays(i))
                {
                    if (item.Status == (int)DALSALINConstant.BeweStatus.InBearbeitung)
					{
                        beweStatus = DALSALINConstant.BeweStatus.InBearbeitung;
                    }
                    else if (item.Status == (int)DALSALINConstant.BeweStatus.Freigegeben)
                    {
                        beweStatus = DALSALINConstant.BeweStatus.Freigegeben;
					}
                    else if (item.Status == (int)DALSALINConstant.BeweStatus.Abgeholt)
                    {
                        beweStatus = DALSALINConstant.BeweStatus.Abgeholt;
                    }
                    else if (item.Status == (int)DALSALINConstant.BeweStatus.Eingelesen)
                    {
                        beweStatus = DALSALINConstant.BeweStatus.Eingelesen;
                    }
                }
            }
            Instance.CreateContent(i, monthStart.AddDays(i), beweStatus);
        }
		Doozy.Engine.UI.UIPopupManager.ClearQueue(false);
    }

	/// <summary>
	/// ein Jahr vor gehen
	/// </summary>
    public void showPreviousYear()
	{
		fillData(SeletedDate.AddYears(-1));
	}

    /// <summary>
    /// ein Monat vor gehen
    /// </summary>
    public void showPreviousMonth()
	{
		fillData(SeletedDate.AddMonths(-1));
	}

    /// <summary>
    /// ein Jahr weiter gehen
    /// </summary>
    public void showNextYear()
	{
		fillData(SeletedDate.AddYears(1));
	}

    /// <summary>
    /// ein Monat weiter gehen
    /// </summary>
    public void showNextMonth()
	{
		fillData(SeletedDate.AddMonths(1));
	}

	public void CreateContent(int p_index,DateTime p_datum, DALSALINConstant.BeweStatus p_beweStatus)
	{
		GameObject prefab = null;

		if (p_datum.ToString("MM.yyyy", new CultureInfo("de-DE")) == SeletedDate.ToString("MM.yyyy", new CultureInfo("de-DE")))
		{
			if (p_datum.ToShortDateString() == DateTime.Now.ToShortDateString())
			{
				prefab = ContentPrefabToday;
			}
			else
			{
				prefab = ContentPrefab;
			}
		}
		else
		{
			prefab = ContentPrefabDummy;
		}

		if (p_index == 35) //left corner
		{
			prefab.GetComponent<Image>().sprite = Resources.Load("LeftBackRoundedSquareFull@256px", typeof(Sprite)) as Sprite;
		}
		else if (p_index == 41) //right corner
		{
			prefab.GetComponent<Image>().sprite = Resources.Load("RightBackRoundedSquareFull@256px", typeof(Sprite)) as Sprite;
		}
		else
		{
			prefab.GetComponent<Image>().sprite = Resources.Load("SquareFull@256px", typeof(Sprite)) as Sprite;
		}

		Instantiate(prefab, ContentList).GetComponent<DatePickerHolder>().setData(p_datum,p_beweStatus);
	}

	public void ChildKiller()
	{
		foreach (Transform child in ContentList)
		{
			Destroy(child.gameObject);
		}
	}

    /// <summary>
    /// Vorhandene Tag wird gesucht
    /// in ChangeBewegungKopfScript öffnen
    /// </summary>
    /// <param name="p_seledtedHolder"></param>
    public void setSelectedHolder(DatePickerHolder p_seledtedHolder)
	{
		seledtedDate = p_seledtedHolder;
		if (m_Controller != null)
		{
		    m_Controller.closePopup();
		}
	}

    void SelectButtonLater(GameObject obj)
    {
        obj.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(obj, new BaseEventData(EventSystem.current));
    }

	public DatePickerController getController()
	{
		return m_Controller;
	}
}
