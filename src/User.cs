using System;
using System.Collections.Generic;

/// <summary>
/// Class for the logged-in user, as the server sends it with getUser
/// </summary>
public class User
{
    public string Id { get; set; }

    public string Pwd { get; set; }

    public List<Geraet> ListGeraet { get; set; }

    public string Bezeichnung { get; set; }

    public string KontaktEmail { get; set; }

    public string WelcomeText { get; set; }

    public int ZalnovioKompId { get; set; }

    public int ConnectKompId { get; set; }

    public string ConnectKompTyp { get; set; }

    public bool IstAktiv { get; set; }

    public bool KzFavorite { get; set; }

    public bool HatFavorite { get; set; }

    /// <summary>
    /// Weekdays with a standing order, 1 = Monday .. 7 = Sunday.
    /// </summary>
    public List<int> ListFbesTage { get; set; }

    public bool KzPreisAnzeigen { get; set; }

    public string Waer_Kurz { get; set; }

    public int AnzahlPreisNachkomma { get; set; }

    public bool KzInLiefereinheit { get; set; }

    public bool KzRetour { get; set; }

    public bool KzKorrektur { get; set; }

    public decimal Mindestbestellwert { get; set; }

    public bool KzSortimentBestellung { get; set; }

    public List<Sortiment> ListSortiment { get; set; }

    public string Datenschutz_datum { get; set; }

    public bool KZChangePassword { get; set; }

    /// <summary>
    /// Whether a standing order exists for the weekday of p_datum (Monday = 1 .. Sunday = 7).
    /// </summary>
    public bool HatFbes(DateTime p_datum)
    {
        int l_tag = (int)p_datum.DayOfWeek;
        if (l_tag == 0)
        {
            l_tag = 7;
        }
        return ListFbesTage.Contains(l_tag);
    }
}
