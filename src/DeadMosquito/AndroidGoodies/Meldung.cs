/*
 * Holds German user-facing texts as compile-time string constants in a static class in the global
 * namespace, and declares three enums in DeadMosquito.AndroidGoodies for dialog theme, image
 * format and result size choices. Nothing here has state or behavior, so callers read the
 * constants and enum values directly. Texts containing {0}, {1} or {2} are composite format
 * templates that a caller must fill in, while the others are shown as written. The
 * JetBrains.Annotations import supplies the PublicAPI attribute used on the image enums.
 */
using JetBrains.Annotations;

/// <summary>
/// Because every member is const, each value is copied into the calling code at compile time, so
/// changing a text only takes effect in assemblies that are rebuilt against this class.
/// </summary>
public static class Meldung
{
    /// <summary>
    /// JA and NEIN hold the German words for yes and no.
    /// </summary>
    public const string JA = "Ja";
    public const string NEIN = "Nein";
    /// <summary>
    /// The seven full weekday names run from Monday to Sunday; the MONTAG2 to SONNTAG2 group below
    /// holds the matching abbreviations, each with a trailing period, in the same order.
    /// </summary>
    public const string MONTAG = "Montag";
    public const string DIENSTAG = "Dienstag";
    public const string MITTWOCH = "Mittwoch";
    public const string DONNERSTAG = "Donnerstag";
    public const string FREITAG = "Freitag";
    public const string SAMSTAG = "Samstag";
    public const string SONNTAG = "Sonntag";
    public const string MONTAG2 = "Mo.";
    public const string DIENSTAG2 = "Di.";
    public const string MITTWOCH2 = "Mi.";
    public const string DONNERSTAG2 = "Do.";
    public const string FREITAG2 = "Fr.";
    public const string SAMSTAG2 = "Sa.";
    public const string SONNTAG2 = "So.";
    /// <summary>
    /// GEBINDE holds the short form "LE", which VERSANDEINHEIT_T spells out as Liefereinheit; STK
    /// is the abbreviation for pieces.
    /// </summary>
    public const string GEBINDE = "LE";
    public const string STK = "Stk.";
    public const string LOESCHEN = "löschen";
    public const string BEST = "Bestellung";
    /// <summary>
    /// RETOUR is the plural form and RETOUR2 the singular form of the same word.
    /// </summary>
    public const string RETOUR = "Retouren";
    public const string RETOUR2 = "Retoure";
    public const string REOPEN = "erneut öffnen";
    public const string REOPEN2 = "erneut bearbeiten";
    public const string LIEFAVIS = "Lieferavis";
    public const string UM = "um";
    public const string BA = "Bestellannahmetag";

    #region Account und Anmeldung
    /// <summary>
    /// The title goes with four numbered texts, each giving a different reason: unknown user name,
    /// wrong password, internal error, and an account deactivated at the supplier.
    /// </summary>
    public const string LOGIN_NOT_OK_TITLE = "Anmeldung ist fehlgeschlagen";
    public const string LOGIN_NOT_OK_1 = "Der Benutzername ist nicht registriert!";
    public const string LOGIN_NOT_OK_2 = "Der Passwort ist inkorrekt!";
    public const string LOGIN_NOT_OK_3 = "Interner Fehler. Versuchen Sie es später";
    public const string LOGIN_NOT_OK_4 = "Ihr Nutzungskonto beim Lieferanten ist deaktiviert! Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.";
    #endregion

    /// <summary>
    /// The \n escapes split this text into three lines wherever line breaks are honored.
    /// </summary>
    public const string KUNDE_INAKTIV = "Die Funktionen sind derzeit deaktiviert.\nGrund könnte sein, dass ihr Nutzungskonto beim Lieferanten deaktiviert wurde oder der Testzeittraum abgelaufen ist.\nBitte wenden Sie sich an Ihren Lieferanten.";
    public const string FEHLER_TITLE = "Ein Fehler ist aufgetreten!";
    /// <summary>
    /// FEHLER_TEXT asks the user to check the internet connection, while FEHLER_TEXT2 only reports
    /// that communication with the server failed.
    /// </summary>
    public const string FEHLER_TEXT = "Kommunikation ist zurzeit nicht möglich. Bitte überprüfen Sie ihre Internet Verbindung.";
    public const string FEHLER_TEXT2 = "Kommunikation mit dem Server ist fehlgeschlagen!";
    public const string EMAIL_SENDEN_T = "E-Mail gesendet";
    public const string EMAIL_SENDEN = "Wenn die hinterlegte E-Mail Adresse korrekt ist, wird eine  E-Mail mit einem neuen Passwort gesendet.";
    public const string NO_EMAIL_T = "Falsche E-Mail";
    public const string NO_EMAIL = "Bitte zuerst eine korrekte E-Mail Adresse erfassen!";
    public const string ASK_COMMIT = "Änderungen wurden noch nicht gespeichert. Wollen Sie jetzt speichern?";
    public const string ARTIKEL_SUCHE_TITLE1 = "Artikel suchen";
    public const string ARTIKEL_SUCHE_TITLE2 = "Artikelinformation";
    /// <summary>
    /// The numbering is not in source order (OK3 comes before OK1 and OK2), so pick these texts by
    /// name, not by position.
    /// </summary>
    public const string BEST_ANDERUNG_NOT_OK = "Die Bestellung ist gesperrt!";
    public const string BEST_ANDERUNG_NOT_OK3 = "Die Bestellung ist nicht mehr möglich!";
    public const string BEST_ANDERUNG_NOT_OK1 = "Die Bestellung kann nicht geändert werden!";
    public const string BEST_ANDERUNG_NOT_OK2 = "Eine Bestellung ist für diesen Tag nicht mehr möglich da die Bestellfrist abgelaufen ist.\nSiehe auch Bestellfristen.";
    public const string RET_ANDERUNG_NOT_OK = "Die Retoure ist gesperrt!";
    public const string RET_ANDERUNG_NOT_OK1 = "Eine Retourenerfassung ist noch nicht möglich.";
    public const string RET_ANDERUNG_NOT_OK2 = "Eine Retourenerfassung ist nicht mehr möglich. Bitte setzen Sie sich mit ihrem Lieferanten in Verbindung.";
    /// <summary>
    /// From here on, a text needs as many arguments as its highest placeholder plus one; if such a
    /// text is filled with string.Format, passing too few arguments throws a FormatException and
    /// extra ones are ignored.
    /// </summary>
    public const string BEST_NOT_ENABLED = "Die Bestellung für den {0} kann nicht mehr geändert werden!\nDie Bestellfrist ist überschritten.";
    public const string BEST_FREIGEGEBEN = "Die Bestellung ist schon freigegeben.\nDie Bestellung kann nicht mehr geändert werden!";
    public const string BEST_ASK_OPEN = "Die Bestellung ist schon freigegeben.\nWollen Sie die Bestellung zu Änderung entsperren?";
    public const string RET_ASK_OPEN = "Die Retoure ist schon freigegeben.\nWollen Sie die Retoure zu Änderung entsperren?";
    public const string ELIEF_ASK_OPEN = "Der Lieferavis ist schon freigegeben.\nWollen Sie der Lieferavis zu Änderung entsperren?";
    /// <summary>
    /// Takes two values: {0} the deadline time today and {1} the remaining minutes, so for example
    /// "14:00" and 5 give "...heute am 14:00. Sie haben noch 5 Minute(n)!".
    /// </summary>
    public const string BEST_UHRZ = "Achtung Bestellfrist ist heute am {0}. Sie haben noch {1} Minute(n)!";
    public const string BEST_UHRZ2 = "Bestelluhrzeit ist erreicht. Die Bestellung wird geschlossen!";
    public const string BEST_ANDERUNG_FREI = "Bestellung ist schon freigegeben!";
    public const string BEST_ANDERUNG_FREI2 = "Wollen Sie die Bestellung nochmal öffnen?";
    /// <summary>
    /// The two values are joined by a space inside the parentheses, so for example "25,00" and
    /// "EUR" produce "(25,00 EUR)".
    /// </summary>
    public const string MINDESTBESTELLWERT = "Mindestbestellwert ({0} {1}) nicht erreicht. Wollen Sie trotzdem die Bestellung freigeben?";
    public const string MINDESTBESTELLWERT_TITLE = "Mindestbestellwert nicht erreicht! ";
    public const string PWD_CHANGE_T = "Passwort ändern";
    public const string PWD_CHANGE = "Die Bestätigung für das neue Kennwort ist gescheitert";
    /// <summary>
    /// States the password rule of at least one uppercase letter, one digit and eight characters;
    /// this text only describes the rule and nothing here enforces it.
    /// </summary>
    public const string PWD_CHANGE2 = "Das Kennwort muss mindestens einen Großbuchstaben, eine Zahl und mindestens 8 Zeichen enthalten.";
    public const string PWD_CHANGE3 = "Das Kennwort wurde erfolgreich geändert.";
    public const string PWD_CHANGE4 = "Das Kennwort kann zurzeit nicht geändert werden.";
    /// <summary>
    /// INFO_BEST takes one time for today, INFO_BEST2 and INFO_BEST4 take three values in a row
    /// before "Uhr" in present and past tense, and INFO_BEST3 takes a single value after "für".
    /// </summary>
    public const string INFO_BEST = "Bestellung ist heute bis {0} Uhr möglich.";
    public const string INFO_BEST2 = "Bestellung ist bis {0} {1} {2} Uhr möglich.";
    public const string INFO_BEST3 = "Bestellung ist für {0} nicht möglich.";
    public const string INFO_BEST4 = "Bestellung war bis {0} {1} {2} Uhr möglich.";
    public const string INFO_BEST5 = "Der Bestellfrist ist abgelaufen.";
    /// <summary>
    /// INFO_ELIEF and INFO_ELIEF2 are the present and past tense of the same delivery-advice
    /// deadline text, each with one time.
    /// </summary>
    public const string INFO_ELIEF = "Lieferavis ist Heute bis {0} Uhr möglich.";
    public const string INFO_ELIEF2 = "Lieferavis war Heute bis {0} Uhr möglich.";
    /// <summary>
    /// Each WKORB_STATUS text describes one state (none, open, released, picked up); the _2
    /// variants use the plural verb "sind", so their {0} must be a plural subject.
    /// </summary>
    public const string WKORB_STATUS99 = "Keine Bestellung vorhanden.";
    public const string WKORB_STATUS0 = "Bestellung ist noch offen.";
    public const string WKORB_STATUS1 = "Bestellung ist freigegeben.";
    public const string WKORB_STATUS2 = "Bestellung ist abgeholt.";
    public const string WKORB_STATUS0_2 = "{0} sind noch offen.";
    public const string WKORB_STATUS1_2 = "{0} sind freigegeben.";
    public const string WKORB_STATUS2_2 = "{0} sind abgeholt.";
    public const string FAVORITE_UMBENENNEN0 = "Umbenennen";
    /// <summary>
    /// FAVORITE_UMBENENNEN1 and FAVORITE_KOPIE1 insert the favorites list name at {0}.
    /// </summary>
    public const string FAVORITE_UMBENENNEN1 = "Favoritenliste {0} Umbenennen";
    public const string FAVORITE_UMBENENNEN2 = "Geben Sie bitte einen neuen Namen für die Favoritenliste ein.";
    public const string FAVORITE_KOPIE1 = "Favoritenliste {0} als neue Kopie erstellen.";
    public const string AUS_FBES = "Menge aus Festbestellung";
    public const string FAVORITE = "Favoritenliste wurde erfolgreich erstellt";
    public const string FBEST_KOPIE = "Festbestellung wurde übernommen";
    public const string FAVORITE_KOPIE = "Favoritenliste wurde übernommen";
    public const string ASK_FAV_TITLE = "Favoritenliste";
    public const string ASK_FAV_KOPIE = "Wollen Sie eine Favoritenliste übernehmen?";
    public const string FAV_WAEHLEN = "Wählen Sie bitte zuerst eine Favoritenliste!";
    public const string LOGIN_WAEHLEN = "Wählen Sie bitte zuerst eine Benutzername!";
    /// <summary>
    /// BEST_DEL_T and RET_DEL_T are titles, and the numbered BEST_DEL and RET_DEL texts below give
    /// the reason that deletion is refused.
    /// </summary>
    public const string BEST_DEL_T = "Löschen der Bestellung nicht möglich!";
    public const string RET_DEL_T = "Löschen der Retour nicht möglich!";
    public const string BEST_DEL1 = "Die Bestellung kann nicht gelöscht werden da die Bestellfrist abgelaufen ist!";
    public const string BEST_DEL2 = "Die Bestellung ist schon freigegeben und kann daher nicht mehr gelöscht werden!";
    public const string RET_DEL1 = "Die Retoure kann nicht mehr gelöscht werden!";
    public const string RET_DEL2 = "Die Retoure ist schon freigegeben und kann daher nicht mehr gelöscht werden!";
    public const string ASK_BEWE_DEL_T = "Löschen";
    /// <summary>
    /// The {0} follows the article "die", so the inserted word must fit that article grammatically.
    /// </summary>
    public const string ASK_BEWE_DEL = "Wollen Sie die {0} wirklich löschen?";
    public const string VERSANDEINHEIT_T = "Falsche Liefereinheit (LE)!";
    /// <summary>
    /// {0} is the piece count per unit, so for example 6 gives "in Einheiten von 6 Stück".
    /// </summary>
    public const string VERSANDEINHEIT = "Der Artikel darf nur in Einheiten von {0} Stück bestellt werden.";
    /// <summary>
    /// In the ART_NOT_OK group, names ending in _T are titles; ART_NOT_OK2 and ART_NOT_OK7 take two
    /// values, with ART_NOT_OK7 inserting {1} after "bis".
    /// </summary>
    public const string ART_NOT_OK = "Artikel {0} nicht vorhanden!";
    public const string ART_NOT_OK2 = "Der Artikel {0} kann für der {1} nicht bestellt werden!";
    public const string ART_NOT_OK3 = "Der Artikel {0} befindet sich nicht im Lieferavis! Wollen Sie ihn trotzdem erfassen?";
    public const string ART_NOT_OK4 = "Der Artikel {0} ist nicht online bestellbar!";
    public const string ART_NOT_OK5 = "Achtung, der Artikel ist nicht online bestellbar.";
    public const string ART_NOT_OK6 = "Retouren für Artikel {0} sind nicht online erlaubt!";
    public const string ART_NOT_OK7 = "Der Artikel {0} ist bis {1} gesperrt!";
    public const string ART_NOT_OK7_T = "Artikel gesperrt";
    public const string ART_NOT_OK_T = "Artikel";
    public const string ART_NOT_OK3_T = "Artikel nicht im Lieferavis";
    /// <summary>
    /// The digit selects the document kind (01 orders, 02 returns, 03 delivery advice) and the
    /// suffix selects the reason: none for no longer possible, B for already picked up, C for not
    /// yet released, D for none existing; all twelve texts take one {0}.
    /// </summary>
    public const string REOPEN_BEWE_01 = "Die Bestellung kann für den {0} nicht mehr geöffnet werden!";
    public const string REOPEN_BEWE_02 = "Retouren können für den {0} nicht mehr geöffnet werden!";
    public const string REOPEN_BEWE_03 = "Lieferavis kann für den {0} nicht mehr bearbeitet werden!";
    public const string REOPEN_BEWE_01B = "Bestellung würde schon abgeholt und kann daher nicht mehr für den {0} geöffnet werden!";
    public const string REOPEN_BEWE_02B = "Retouren würden schon abgeholt und können daher nicht mehr für den {0} geöffnet werden!";
    public const string REOPEN_BEWE_03B = "Lieferavis würde schon abgeholt und kann daher nicht mehr für den {0} bearbeitet werden!";
    public const string REOPEN_BEWE_01C = "Bestellung für den {0} ist noch nicht freigegeben!";
    public const string REOPEN_BEWE_02C = "Retoure für den {0} ist noch nicht freigegeben!";
    public const string REOPEN_BEWE_03C = "Lieferavis für den {0} ist noch nicht freigegeben!";
    public const string REOPEN_BEWE_01D = "Kein Bestellung für den {0} vorhanden!";
    public const string REOPEN_BEWE_02D = "Kein Retoure für den {0} vorhanden!";
    public const string REOPEN_BEWE_03D = "Kein Lieferavis für den {0} vorhanden!";
    public const string ART_NOT_OK1 = "Die Artikel Informationen sind nicht vorhanden";
    /// <summary>
    /// ELIEF_ANDERUNG_NOT_OK is the title and the two numbered texts give the reason that delivery
    /// advice cannot be edited.
    /// </summary>
    public const string ELIEF_ANDERUNG_NOT_OK = "Bearbeitung gesperrt!";
    public const string ELIEF_ANDERUNG_NOT_OK1 = "Für diesen Liefertag ist noch kein Lieferavis vorhanden.";
    public const string ELIEF_ANDERUNG_NOT_OK2 = "Eine Lieferavis kann nur am Liefertag bearbeitet werden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.";
    public const string NOTIF_BESCHREIBUNG = "Bitte zuerst eine Beschreibung erfassen!";
    public const string FEEDBACKS = "Feedbacks  an meine Bäckerei";
    public const string FEEDBACKS2 = "Feedbacks zur App";
    public const string FEEDBACK1 = "Feedback an meine Bäckerei";
    public const string FEEDBACK2 = "Feedback zur App";
    public const string GELESEN = "Gelesen";
    public const string UNGELESEN = "Ungelesen";
    public const string NACHRICHTEN = "Nachrichten";
    public const string GELESEN2 = "Als gelesen markieren";
    public const string UNGELESEN2 = "Als ungelesen markieren";
    public const string NEW_VERSION1 = "Eine neue Version ist verfügbar.";
    public const string NEW_VERSION2 = "Bitte installieren Sie zuerst die neue Version.";
    /// <summary>
    /// UPD_TITLE takes one value after "Heute am", and UPD2 has no placeholder; UPD ends with a
    /// space, so text appended directly after it stays separated.
    /// </summary>
    public const string UPD_TITLE = "Der Server wird kurz Heute am {0} aktualisiert";
    public const string UPD_TITLE2 = "Der Server wird kurz jetzt aktualisiert";
    public const string UPD = "Die App kann dann einige Minuten nicht benutzt werden. ";
    public const string ASK_MENGE_T = "Menge übernehmen";
    /// <summary>
    /// {0} is the article and {1} the new quantity, so for example "1234" and 10 give "...von
    /// Artikel 1234 auf Menge 10 geändert...".
    /// </summary>
    public const string ASK_MENGE = "Sie haben die Menge von Artikel {0} auf Menge {1} geändert. Wollen Sie die Menge übernehmen?";
    /// <summary>
    /// E1 to E8 are short labels: account, contact, feedback, info and imprint, about the app, app
    /// settings, display and order deadlines.
    /// </summary>
    public const string E1 = "Mein Konto";
    public const string E2 = "Kontakt";
    public const string E3 = "Feedback";
    public const string E4 = "Infos & Impressum";
    public const string E5 = "über die App";
    public const string E6 = "App Einstellungen";
    public const string E7 = "Anzeige";
    public const string E8 = "Bestellfristen";
    public const string HERSTELLER = "Hersteller";
    public const string DATENSCHUTZ = "Hinweise zur Datenschutzverordnung";
    public const string IMPRESSUM = "Impressum";
    public const string AGB = "AGB";
    public const string FEEDBACK_APP = "Feedback zur App";
    public const string FEEDBACK_APP_HIST = "Feedback zur App Historie";
    public const string FEEDBACK_BACK = "Feedback an meine Bäckerei";
    public const string FEEDBACK_BACK_HIST = "Feedback Historie";
    public const string OFFENE_BEST = "Offene Bestellung";
    public const string OFFENE_BEST2 = "Geben Sie die Bestellung bitte vor {0} Uhr frei.";
    public const string OFFENE_BEST3 = "Geben Sie die Bestellung bitte vor {0} Uhr frei.";
    public const string OFFENE_ELIEF = "Geben Sie der Lieferavis bitte vor {0} Uhr frei.";
    public const string OFFENE_ELIEF2 = "Offene Lieferavis";
    /// <summary>
    /// AUS_TAG inserts one value after "bis".
    /// </summary>
    public const string AUS_TAG = "Ausnahme Liefertage bis {0}";
    public const string FACE_ID1 = "Face ID für BackBest Anmeldung zulassen";
    public const string FACE_ID2 = "Bitte, bestätigen Sie Ihre Identität";
    public const string FACE_ID3 = "Bitte erfassen Sie ihren Namen und ihr Passwort";
    public const string LOGIN_SAVE = "Anmeldung speichern";
    public const string ALKOHOL = "Enthält Alkohol";
    public const string IST_BIO = "Bioprodukt";
    public const string UHRZEIT = "Uhrzeit";
    public const string FESTBESTELLUNG = "Festbestellung";
    public const string FAVORITEN = "Favoritenliste";
    /// <summary>
    /// FIREBASE_LIB inserts the error detail at {0}.
    /// </summary>
    public const string FIREBASE_LIB = "Firebase Library können nicht aktualisiert werden. Fehler {0}";
    public const string MIT_PWD_ANMELDEN = "Mit Passwort anmelden";
    public const string PWD_VERGESSEN = "Passwort vergessen";
    public const string NO_FBES_T = "Keine Festbestellung";
    public const string NO_FBES = "Es ist keine Festbestellung vorhanden.\nBitte setzen Sie sich mit ihrem Lieferanten in Verbindung.";
}

namespace DeadMosquito.AndroidGoodies
{
    /// <summary>
    /// Default is -1 so it stays distinct from Light and Dark; note that default(AGDialogTheme),
    /// and therefore any unassigned field of this type, is Light because Light has the value 0.
    /// </summary>
    public enum AGDialogTheme
    {
        Default = -1,
        Light = 0,
        Dark = 1
    }

    /// <summary>
    /// PublicAPI marks the type and its members as used from outside, so JetBrains code inspections
    /// do not report them as unused; it has no effect at run time.
    /// </summary>
    [PublicAPI]
    public enum ImageFormat
    {
        [PublicAPI]
        PNG = 0,
        [PublicAPI]
        JPEG = 1
    }

    /// <summary>
    /// Original is 0, so default(ImageResultSize) is Original, and every other member's value
    /// equals the number in its name, so casting Max512 to int gives 512. The values are not
    /// contiguous, so an arbitrary integer cast such as (ImageResultSize)300 compiles but matches
    /// no member; Enum.IsDefined can tell such values apart.
    /// </summary>
    [PublicAPI]
    public enum ImageResultSize
    {
        [PublicAPI]
        Original = 0,
        [PublicAPI]
        Max256 = 256,
        [PublicAPI]
        Max512 = 512,
        [PublicAPI]
        Max1024 = 1024,
        [PublicAPI]
        Max2048 = 2048
    }
}
