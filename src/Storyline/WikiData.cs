/*
 * Loads the wiki entries from a fixed XML file into a shared list and looks entries up by asset
 * name. Until Initialize runs, the list is empty and Find returns null.
 */
using System.Collections.Generic;

using System.Xml.Serialization;
using System.IO;

namespace Storyline
{
    public static class WikiData
    {
        public static List<WEItem> DATA = new List<WEItem>();

        public static void Initialize()
        {
            DATA = new List<WEItem>();
            
            Stream stream = new FileStream("Common_Content/Resources/wiki.xml", FileMode.Open, FileAccess.Read);
            XmlSerializer serializer = new XmlSerializer(typeof(List<WEItem>));

            // The whole list is replaced by the deserialized one. The XML root must therefore be a
            // serialized List of WEItem.
            DATA = (List<WEItem>)serializer.Deserialize(stream);
            stream.Close();
        }

        public static WEItem Find(string name)
        {
            // This is a linear search on AssetName. The first match wins; if nothing matches, the
            // result is null.
            foreach (WEItem item in DATA)
            {
                if (item.AssetName == name)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
