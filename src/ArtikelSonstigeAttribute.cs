   /// <summary>
   /// Plain record of one extra article attribute; the import date is kept as a string.
   /// </summary>
   public class ArtikelSonstigeAttribute
    {
        public int Id { get; set; }
        public string Bezeichnung { get; set; }
        public string ImportDatum { get; set; }
    }
