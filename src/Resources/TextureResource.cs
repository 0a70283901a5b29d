/*
 * Reference-counted texture cache. Open parses Common_Content/Resources/<name>.xml into a map from
 * asset name to (image key → content path). LoadAsset loads all of an asset's images on first use,
 * caches them in DATA, and increments the count on later requests. ReleaseObject decrements the
 * count, evicts the asset at zero or below, then closes the parsed map so the next LoadAsset reads
 * the file again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Resources
{
	public class TextureResource
	{
        /// <summary>
        /// Loaded assets keyed by asset name, each holding its textures by image key and a use
        /// count.
        /// </summary>
        public Dictionary<string, Image<string, Texture2D>> DATA = new Dictionary<string, Image<string,Texture2D>>();
        
        private SerializableDictionary<string, SerializableDictionary<string, string>> resources_ = new SerializableDictionary<string, SerializableDictionary<string, string>>();
		private string resourceName_;
        /// <summary>
        /// Guards Open and Close so the XML file is parsed at most once between closes.
        /// </summary>
        private bool resourceOpen_;
        
        protected TextureResource(string resourceName)
        {
            resourceName_ = resourceName;
        }
        
        public void Open()
        {
            if (resourceOpen_) { return; }
            
            Stream stream = new FileStream("Common_Content/Resources/" + resourceName_ + ".xml", FileMode.Open, FileAccess.Read);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableDictionary<string, SerializableDictionary<string, string>>));
            resources_ = (SerializableDictionary<string, SerializableDictionary<string, string>>)xmlSerializer.Deserialize(stream);
            stream.Close();
            
            resourceOpen_ = true;
        }
        
        public void Close()
        {
            if (!resourceOpen_) { return; }
            
            resources_.Clear();
            resourceOpen_ = false;
        }
        
        /// <summary>
        /// n is subtracted from the count. For example, a count of 3 released with 2 leaves 1 and
        /// keeps the entry; releasing 3 or more removes it.
        /// </summary>
        public void ReleaseObject(string assetName, int n)
        {
            if (!DATA.ContainsKey(assetName)) { return; }
            
            Image<string, Texture2D> info = DATA[assetName];
            info.UsedCount -= n;
            if (info.UsedCount <= 0) { DATA.Remove(assetName); }
            
            Close();
        }
        
        public void ReleaseAll()
        {
            DATA.Clear();
        }
        
        public Texture2D LoadAsset(string assetName, string imageName = null)
        {
            Open();
            // Without an image name, the image whose key equals the asset name is returned.
            if (imageName == null) { imageName = assetName; }
            Image<string, Texture2D> info;

            if (DATA.ContainsKey(assetName))
            {
                info = DATA[assetName];
                info.UsedCount++;
                return info[imageName];
            }
            
            if (!resources_.ContainsKey(assetName))
                throw new Exception(string.Format("Could not locate resource <{0}>", assetName));
            
            Texture2D tex = null;
            Texture2D texture = null;
            info = new Image<string,Texture2D>();
            
            // Every image listed for the asset is loaded, not just the requested one.
            foreach (string key in resources_[assetName].Keys)
            {
                texture = GlobalData.ContentManager.Load<Texture2D>(resources_[assetName][key]);
                info.Add(key, texture);
                if (key == imageName) { tex = texture; }
            }
            
            // The asset is cached before the image check, so a missing image name still leaves the
            // loaded asset in DATA.
            DATA.Add(assetName, info);

            if (tex == null)
                throw new Exception(string.Format("Could not locate image <{0}> within asset <{1}>", imageName, assetName));
            
            return tex;
        }
	}
}
