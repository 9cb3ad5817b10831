/*
 * Builds the order-deadline table for the current customer. For each weekday it shows the day on
 * which orders are accepted and the latest time, then exception rows for BestellLimit delivery
 * dates within the next 30 days. Show saves and closes the options in BewegungView, hides the view
 * it was opened from, clears the old rows and rebuilds them. zurueckClick uses the stored flag to
 * return to that same view.
 */
using UnityEngine;
using System;

public class BestellUhrzeitView : MonoBehaviour
{
    public static BestellUhrzeitView Instance;
    public GameObject ContentHeaderPrefab;
    public GameObject ContentAusnahmePrefab;
    public GameObject ContentPrefab;
    public Transform ContentList;
    /// <summary>
    /// Written by Show and read by zurueckClick to choose between BewegungView and EinstellungView.
    /// </summary>
    private bool m_fromBest;

    void Start()
    {
        Instance = this;
    }

    public void Show(bool p_fromBest)
    {
        // BewegungView.Instance is used even when the table is opened from settings, so that view
        // must exist first.
        BewegungView.Instance.disableOptions();
        BewegungView.Instance.AutoSave();
        if (p_fromBest)
        {
            ViewManager.Instance.BewegungView.Hide(false);
            m_fromBest = true;
        }
        else
        {
            ViewManager.Instance.EinstellungView.Hide(false);
            m_fromBest = false;
        }
        ViewManager.Instance.BestelluhrzeitView.Show(false);
        ChildKiller();
        // This first pass only decides whether a "Standardtage" heading goes above the weekday
        // table; any limit dated from today to today plus 30 days, both inclusive, counts.
        bool bestlimit = false;
        if (DALSALINConstant.CurrentKunde.BestellLimit != null && DALSALINConstant.CurrentKunde.BestellLimit.Count > 0)
        {
            foreach (var limit in DALSALINConstant.CurrentKunde.BestellLimit)
            {
                if (Utils.DateTimeParse(limit.LieferDatum) >= DateTime.Today && Utils.DateTimeParse(limit.LieferDatum) <= DateTime.Today.AddDays(30))
                {
                    bestlimit = true;
                    break;
                }
            }
        }
        if (bestlimit)
        {
            CreateHeaderContent("Standardtage ");
        }
        CreateContent("<b>Bestelltag</b>", "<b>Bestellannahmetag</b>", "<b>Uhrzeit</b>");

        // Day numbers 1 to 7 mean Monday to Sunday, matching the base dates in
        // getBestellannahmetag.
        CreateContent("Montag",getBestellannahmetag(1, DALSALINConstant.CurrentKunde.BestLimitTage1), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit1);
        CreateContent("Dienstag",getBestellannahmetag(2, DALSALINConstant.CurrentKunde.BestLimitTage2), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit2);
        CreateContent("Mittwoch",getBestellannahmetag(3, DALSALINConstant.CurrentKunde.BestLimitTage3), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit3);
        CreateContent("Donnerstag",getBestellannahmetag(4, DALSALINConstant.CurrentKunde.BestLimitTage4), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit4);
        CreateContent("Freitag",getBestellannahmetag(5, DALSALINConstant.CurrentKunde.BestLimitTage5), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit5);
        CreateContent("Samstag",getBestellannahmetag(6, DALSALINConstant.CurrentKunde.BestLimitTage6), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit6);
        CreateContent("Sonntag",getBestellannahmetag(7, DALSALINConstant.CurrentKunde.BestLimitTage7), DALSALINConstant.CurrentKunde.MaxBestellUhrzeit7);

        // The second pass writes the exception heading once, before the first matching limit, and
        // then clears bestBefore.
        bool bestBefore = true;
        if (DALSALINConstant.CurrentKunde.BestellLimit != null && DALSALINConstant.CurrentKunde.BestellLimit.Count > 0)
        {
            foreach (var limit in DALSALINConstant.CurrentKunde.BestellLimit)
            {
                if (Utils.DateTimeParse(limit.LieferDatum) >= DateTime.Today && Utils.DateTimeParse(limit.LieferDatum) <= DateTime.Today.AddDays(30))
                {
                    if (bestBefore)
                    {
                        CreateHeaderContent(string.Format("Ausnahme Liefertage bis {0}", DateTime.Today.AddDays(30).ToShortDateString()));
                        bestBefore = false;
                    }

                    // A MaxDatum equal to 1 January 1900 makes the row say no order is possible;
                    // any other date is shown with its weekday, date and MaxUhrzeit.
                    if (Utils.DateTimeParse(limit.MaxDatum) != new DateTime(1900, 1, 1))
                        CreateAusnahmeContent("Am <b>" + Utils.getTagBez(Utils.DateTimeParse(limit.LieferDatum).DayOfWeek) + " " + Utils.DateTimeParse(limit.LieferDatum).ToShortDateString() + "</b> ist Bestellannahmetag " + Utils.getTagBez(Utils.DateTimeParse(limit.MaxDatum).DayOfWeek) + " "+Utils.DateTimeParse(limit.MaxDatum).ToShortDateString()+" um "+ limit.MaxUhrzeit);
                    else
                        CreateAusnahmeContent("Am <b>" + Utils.getTagBez(Utils.DateTimeParse(limit.LieferDatum).DayOfWeek) + " " + Utils.DateTimeParse(limit.LieferDatum).ToShortDateString() + "</b> ist keine Bestellung möglich ");
                }
            }
        }

    }

    public void ChildKiller()
    {              
        foreach (Transform child in ContentList)
            Destroy(child.gameObject);
    }

    /// <summary>
    /// 1 May 2000 was a Monday, so day p_tag of that month falls on weekday p_tag. Subtracting the
    /// lead days then gives the acceptance weekday: Monday with 1 gives Sunday 30 April, and
    /// Wednesday with 2 gives Monday. A fractional lead of 1.5 on Monday lands on Saturday at noon.
    /// </summary>
    private string getBestellannahmetag(int p_tag, decimal p_vorlauf)
    {
        DateTime datum= new DateTime(2000, 5, p_tag);
        datum= datum.AddDays(-(Utils.DoubleParse(p_vorlauf)));

        return Utils.getTagBez(datum.DayOfWeek);
    }

    public void CreateHeaderContent(string p_label)
    {
        GameObject tabRow = Instantiate(ContentHeaderPrefab, ContentList);
        tabRow.GetComponent<BestellUhrzeitHeaderContent>().SetData(p_label);
    }
    public void CreateContent(string p_label1,string p_label2,string p_label3)
    {
        GameObject tabRow = Instantiate(ContentPrefab, ContentList);
        tabRow.GetComponent<BestellUhrzeitContent>().SetData(p_label1, p_label2, p_label3);
    }
    /// <summary>
    /// Exception rows use the header's BestellUhrzeitHeaderContent component on their own prefab.
    /// </summary>
    public void CreateAusnahmeContent(string p_label)
    {
        GameObject tabRow = Instantiate(ContentAusnahmePrefab, ContentList);
        tabRow.GetComponent<BestellUhrzeitHeaderContent>().SetData(p_label);
    }

    /// <summary>
    /// The table hides first, then the view recorded by Show comes back.
    /// </summary>
    public void zurueckClick()
    {
        ViewManager.Instance.BestelluhrzeitView.Hide(false);
        if (m_fromBest)
        {
            ViewManager.Instance.BewegungView.Show();

        }
        else
        {
            ViewManager.Instance.EinstellungView.Show();
        }
    }
}
