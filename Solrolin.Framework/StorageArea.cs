namespace Solrolin.Framework
{
   /// <summary> The different areas of a system where a application can store settings. </summary>
   public enum StorageArea
   {
      /// <summary> The application related storage area. </summary>
      /// <value> System dependent physical location where no user settings are stored. </value>
      Application,

      /// <summary> The user related storage area. </summary>
      /// <value> System dependent physical location where user specific app settings are stored. </value>
      User
   }
}
