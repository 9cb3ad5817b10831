/*
 * Holds app-wide static state that every script reads and writes directly: loaded master data and
 * its sorted views, the signed-in user, customer and app info, theme colours, number formats,
 * counters and UI flags. Nothing here is per instance, so a value stays until some script
 * overwrites it. For example, WarenkorbView sets CurrentMeldButton before asking a question and
 * then polls it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DALSALINConstant : MonoBehaviour
{
    public static List<Stammdaten> AlleStammdaten;
    public static List<ArtikelSonstigeAttribute> AlleArtikelSonstigeAttribut;
    public static IOrderedEnumerable<Stammdaten> AlleArtikelGruppe;
    public static IOrderedEnumerable<Stammdaten> AlleArtikelZuordnung;
    public static IOrderedEnumerable<Stammdaten> AlleArtikelVege;
    public static List<LocalLogin> AlleLocalLogin;
    /// <summary>
    /// WarenkorbView filters this sequence with Where once per document position, which is a full
    /// scan of the article list each time.
    /// </summary>
    public static IOrderedEnumerable<Artikel> AlleSortedArtikel;
    public static User CurrentUser;
    public static ZalnoVioKunde CurrentKunde;
    public static AppInfo CurrentAppInfo;
    public static Color PrimaryColor;
    public static Color HoverPrimaryColor;
    public static Color AccentColor;
    public static Color SecondaryColor;
    public static Color PopupColor;
    public static Color PrimaryTextColor;
    public static Color PrimaryButtonColor;
    public static int CurrentKundeID = -1;
    public static bool DebugModus = false;

    /// <summary>
    /// Head Status fields store these as ints; WarenkorbView shows the release button only for
    /// InBearbeitung and sets Freigegeben on release.
    /// </summary>
    public enum BeweStatus
    {
        Keine = -1,
        InBearbeitung = 0,
        Freigegeben = 1,
        Abgeholt = 2,
        Eingelesen = 3
    }

    public static string CurrentToken = "";
    /// <summary>
    /// "N2" gives two decimals with culture-dependent group separators, for example 1234.5 becomes
    /// "1.234,50" under de-DE.
    /// </summary>
    public static string MengeFormat = "N2";
    public static string PreisFormat = "N2";

    public static int AnzahlUngelesenNotif = 0;
    public static int AnzahlOffeneBest = 0;
    public static int AnzahlOffeneRet = 0;
    public static int AnzahlOffeneElief = 0;
    public static long MaxNotifId = 0;
    /// <summary>
    /// WarenkorbView resets this to 0 before a question and treats 1 as yes and 2 as no.
    /// </summary>
    public static int CurrentMeldButton = 0;
    public static bool MeldungIsVisible = false;
    public static bool MeldungHideOnBackButton = false;
    public static bool MultiUserLogin = false;
    public static bool DoBestPosDelUndo = false;
    public static string NewFavoriteName = "";
    public static string FavoriteRenameID = "";
    public static bool BestFavoriteKopie = false;
    public static bool FavoriteKopie = false;
    public static bool FBesKopie = false;
    public static bool FavoriteAuswahl = false;
    public static bool In_Lieferuebersicht = false;
    public static bool In_Elief = false;
    public static bool BeweDelete = false;
    public static bool refreshLoginOtherImage = false;

    public static string CurrentArtSort = "BEZ_ASC";
    /// <summary>
    /// Static initializers run in textual order, so this starts as "BEZ_ASC". Later changes to
    /// CurrentArtSort do not carry over to it.
    /// </summary>
    public static string CurrentTmpArtSort = CurrentArtSort;
    public static int CurrentArtPanelIndex = -1;
    public static List<GameObject> DragContenList;
    public static ScrollRect DragScrollRect;
}
