/*
 * Works out reminder times ahead of the customer's order deadline and the deadline for the other
 * kind of notice, and builds identifiers that name each reminder. The order reminder uses the last
 * allowed order day for a given date. The second reminder uses today. Each Add method tries the
 * first lead time, then the second, and finally five minutes when the earlier times have already
 * passed. The Delete methods only rebuild the matching identifier in the shared static fields.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

public static class ScheduleNotifcation
{
    static string m_identifier_best = "bakckbest_best_";
    /// <summary>
    /// Both fields hold the identifier most recently built by the Add or Delete methods.
    /// </summary>
    static string m_identifier_elief = "bakckbest_elief_";

    public static void AddBestNotification(DateTime p_bestDatum)
    {
        // Skips the reminder when the last order day is already in the past or the first lead time
        // is zero or less.
        DateTime lastBestelltag = DALSALINConstant.CurrentKunde.getBestellLimitDatum(p_bestDatum);
        if (lastBestelltag >= DateTime.Today && DALSALINConstant.CurrentKunde.MinVorFrei1 > 0)
        {
            // With a latest order time of 10:00 and a first lead of 30 minutes, the reminder is at
            // 09:30. If that time has already passed on the limit day, a second lead of 15 minutes
            // gives 09:45. If that has passed too, the reminder is at 09:55.
            TimeSpan deadline = DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_bestDatum).Add(-new TimeSpan(0, DALSALINConstant.CurrentKunde.MinVorFrei1, 0));
            if (new DateTime(lastBestelltag.Year, lastBestelltag.Month, lastBestelltag.Day, deadline.Hours, deadline.Minutes, deadline.Seconds) < DateTime.Now)
                deadline = DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_bestDatum).Add(-new TimeSpan(0, DALSALINConstant.CurrentKunde.MinVorFrei2, 0));
            if (new DateTime(lastBestelltag.Year, lastBestelltag.Month, lastBestelltag.Day, deadline.Hours, deadline.Minutes, deadline.Seconds) < DateTime.Now)
                deadline = DALSALINConstant.CurrentKunde.getMaxBestellUhrzeit(p_bestDatum).Add(-new TimeSpan(0, 5, 0));
            // The identifier joins the limit day and the order date, so reminders for different
            // order dates stay apart.
            m_identifier_best = "bakckbest_best_" + lastBestelltag.ToString("ddMMyyyy") + "_" + p_bestDatum.ToString("ddMMyyyy");
            // The numeric id joins both dates written as ddMMyy.
            int id = Utils.IntParse(lastBestelltag.ToString("ddMMyy") + p_bestDatum.ToString("ddMMyy"));
        }
    }

    public static void DeleteBestNotification(DateTime p_bestDatum)
    {
        DateTime lastBestelltag = DALSALINConstant.CurrentKunde.getBestellLimitDatum(p_bestDatum);
        if (lastBestelltag >= DateTime.Today)
            m_identifier_best = "bakckbest_best_" + lastBestelltag.ToString("ddMMyyyy") + "_" + p_bestDatum.ToString("ddMMyyyy");
    }

    public static void AddEliefNotification()
    {
        if (DALSALINConstant.CurrentKunde.MinVorFreiElief1 > 0 && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit))
        {
            // The same three-step fallback as for orders, applied to today and the configured time
            // string.
            TimeSpan deadline = TimeSpan.Parse(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit).Add(-new TimeSpan(0, DALSALINConstant.CurrentKunde.MinVorFreiElief1, 0));
            if (new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, deadline.Hours, deadline.Minutes, deadline.Seconds) < DateTime.Now)
                deadline = TimeSpan.Parse(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit).Add(-new TimeSpan(0, DALSALINConstant.CurrentKunde.MinVorFreiElief2, 0));
            if (new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, deadline.Hours, deadline.Minutes, deadline.Seconds) < DateTime.Now)
                deadline = TimeSpan.Parse(DALSALINConstant.CurrentKunde.MaxEliefUhrzeit).Add(-new TimeSpan(0, 5, 0));
            // One identifier per calendar day, so delete rebuilds it from today's date.
            m_identifier_elief = "bakckbest_elief_" + DateTime.Today.ToString("ddMMyyyy");
            int id = Utils.IntParse(DateTime.Today.ToString("ddMMyy"));
        }
    }

    public static void DeleteEliefNotification()
    {
        m_identifier_elief = "bakckbest_elief_" + DateTime.Today.ToString("ddMMyyyy");
    }
}
