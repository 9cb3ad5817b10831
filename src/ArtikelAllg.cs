/*
 * Holds one allergen entry of an article, including a flag for traces, and maps each property to
 * its JSON key; Artikel keeps a list of these under ListAllergie, which may be null.
 */
using Newtonsoft.Json;

public class ArtikelAllg
{
    #region variables
    int m_allg_id;
    string m_allg_bez;
    bool m_allg_spuren;
    int m_algKzId;
    #endregion

    #region constructor
    public ArtikelAllg()
    {
    }
    #endregion
    #region Properties
    [JsonProperty("AllgId")]
    public int AllgId
    {
        get { return m_allg_id; }
        set
        {
            if (m_allg_id == value) return;
            m_allg_id = value;
        }
    }

    [JsonProperty("AllgBez")]
    public string AllgBez
    {
        get { return m_allg_bez; }
        set
        {
            if (m_allg_bez == value) return;
            m_allg_bez = value;
        }
    }
    [JsonProperty("AllgKzSpuren")]
    public bool AllgKzSpuren
    {
        get { return m_allg_spuren; }
        set
        {
            if (m_allg_spuren == value) return;
            m_allg_spuren = value;
        }
    }
    /// <summary>
    /// AlgKzId and AllgId are separate values with separate JSON keys; the class does not link
    /// them.
    /// </summary>
    [JsonProperty("AlgKzId")]
    public int AlgKzId
    {
        get => m_algKzId;
        set
        {
            if (value == m_algKzId) return;
            m_algKzId = value;
        }
    }
    #endregion
}
