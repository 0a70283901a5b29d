// Replacement for the outside GLEED2D level loader (the level editor's runtime classes, not served
// by any registry): a small stand-in written from this game's callers (GlobalFunctions.cs,
// Levels/ASLevel.cs, Levels/LevelData.cs), with only the members they use.
//
// It reads the editor's XML as the editor saves it (XmlSerializer layout). What is read:
//
// <Level Name="Level1" Visible="true" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
//   <Layers>
//     <Layer Name="Background" Visible="true">
//       <Items>
//         <Item xsi:type="TextureItem" Name="Back_SKY" Visible="true">
//           <Position><X>0</X><Y>0</Y></Position>
//           <CustomProperties />
//           <Rotation>0</Rotation>
//           <Scale><X>1</X><Y>1</Y></Scale>
//           <TintColor><R>255</R><G>255</G><B>255</B><A>255</A></TintColor>
//           <FlipHorizontally>false</FlipHorizontally>
//           <FlipVertically>false</FlipVertically>
//           <texture_filename>C:\art\sky.png</texture_filename>
//           <asset_name>Backgrounds/sky</asset_name>
//           <Origin><X>640</X><Y>360</Y></Origin>
//         </Item>
//       </Items>
//       <ScrollSpeed><X>0.5</X><Y>0.5</Y></ScrollSpeed>
//     </Layer>
//     <Layer Name="Objects" Visible="false">
//       <Items>
//         <Item xsi:type="TextureItem" Name="p1_PLAYER" Visible="true">
//           <Position><X>100</X><Y>200</Y></Position>
//           <CustomProperties>
//             <Property Name="LIVES" Type="string" Description=""><string>3</string></Property>
//             <Property Name="PATH" Type="Item" Description=""><string>p1path_PATH</string></Property>
//           </CustomProperties>
//           <Rotation>0</Rotation>
//           <asset_name>Markers/player</asset_name>
//         </Item>
//         <Item xsi:type="RectangleItem" Name="wall_BORDER" Visible="true">
//           <Position><X>-500</X><Y>-500</Y></Position>
//           <CustomProperties />
//           <Width>1000</Width>
//           <Height>20</Height>
//         </Item>
//         <Item xsi:type="PathItem" Name="p1path_PATH" Visible="true">
//           <Position><X>0</X><Y>0</Y></Position>
//           <CustomProperties>
//             <Property Name="LOOP" Type="bool" Description=""><boolean>true</boolean></Property>
//           </CustomProperties>
//           <WorldPoints>
//             <Vector2><X>0</X><Y>0</Y></Vector2>
//             <Vector2><X>100</X><Y>0</Y></Vector2>
//           </WorldPoints>
//         </Item>
//       </Items>
//     </Layer>
//   </Layers>
//   <CustomProperties>
//     <Property Name="CAMERAMIN" Type="Vector2" Description=""><Vector2><X>-1000</X><Y>-1000</Y></Vector2></Property>
//     <Property Name="AMBIENTSMOKE" Type="Color" Description=""><Color><R>80</R><G>80</G><B>80</B><A>255</A></Color></Property>
//   </CustomProperties>
// </Level>
//
// - Property types and the value they give: "string" a string (numbers are strings, the game
//   parses them), "bool" a bool, "Vector2" a Vector2, "Color" a Color, "Item" the item of that name
//   in any layer, resolved after the whole file is read (null when no item has that name).
// - Numbers are written in the invariant form (a dot for decimals). Elements an item does not
//   list keep the editor's defaults: Visible true, Scale (1,1), TintColor white, ScrollSpeed (1,1),
//   Rotation 0, Origin (0,0). Other elements the editor writes (texture_filename, Description,
//   FillColor, LocalPoints, IsPolygon, LineWidth, LineColor, PackedValue) are ignored.
// - Textures are loaded through the ContentManager by asset_name, and only for the texture items
//   that are drawn: visible items in visible layers. Items in hidden layers (the game's object
//   markers) need no texture. Rectangle and path items are data only and are not drawn.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GLEED2D
{
    public class Level
    {
        public List<Layer> Layers = new List<Layer>();
        public Dictionary<string, CustomProperty> CustomProperties = new Dictionary<string, CustomProperty>();

        static readonly XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

        public static Level FromFile(string filename, ContentManager cm)
        {
            XElement root = XDocument.Load(filename).Root;
            Level level = new Level();
            List<CustomProperty> itemLinks = new List<CustomProperty>();

            foreach (XElement xl in root.Element("Layers").Elements("Layer"))
            {
                Layer layer = new Layer();
                layer.Visible = ReadBool(xl.Attribute("Visible"));
                if (xl.Element("ScrollSpeed") != null)
                    layer.ScrollSpeed = ReadVector2(xl.Element("ScrollSpeed"));

                foreach (XElement xi in xl.Element("Items").Elements("Item"))
                {
                    string type = (string)xi.Attribute(xsi + "type");
                    Item item;
                    if (type == "TextureItem")
                        item = ReadTextureItem(xi);
                    else if (type == "RectangleItem")
                        item = new RectangleItem()
                        {
                            Width = XmlConvert.ToSingle(xi.Element("Width").Value),
                            Height = XmlConvert.ToSingle(xi.Element("Height").Value)
                        };
                    else if (type == "PathItem")
                    {
                        List<Vector2> points = new List<Vector2>();
                        foreach (XElement xp in xi.Element("WorldPoints").Elements("Vector2"))
                            points.Add(ReadVector2(xp));
                        item = new PathItem() { WorldPoints = points.ToArray() };
                    }
                    else
                        throw new Exception("Unknown GLEED2D item type: " + type);

                    item.Name = (string)xi.Attribute("Name");
                    item.Visible = ReadBool(xi.Attribute("Visible"));
                    item.Position = ReadVector2(xi.Element("Position"));
                    item.CustomProperties = ReadCustomProperties(xi.Element("CustomProperties"), itemLinks);

                    TextureItem ti = item as TextureItem;
                    if (ti != null && layer.Visible && ti.Visible)
                        ti.texture = cm.Load<Texture2D>(ti.asset_name);

                    layer.Items.Add(item);
                }
                level.Layers.Add(layer);
            }
            level.CustomProperties = ReadCustomProperties(root.Element("CustomProperties"), itemLinks);

            // Item properties hold the name of another item until every layer has been read.
            foreach (CustomProperty cp in itemLinks)
                cp.value = level.FindItem((string)cp.value);

            return level;
        }

        Item FindItem(string name)
        {
            foreach (Layer layer in Layers)
                foreach (Item item in layer.Items)
                    if (item.Name == name)
                        return item;
            return null;
        }

        /// <summary>
        /// Draws the visible texture items of every visible layer with the camera's matrix. A
        /// layer's ScrollSpeed below one keeps that part of the camera offset, for parallax.
        /// </summary>
        public void draw(SpriteBatch batch, int cameraID)
        {
            Matrix camera = global::ThirtySevenDaysToDie.GlobalData.Camera[cameraID].CameraMatrix;
            foreach (Layer layer in Layers)
            {
                if (!layer.Visible)
                    continue;
                Matrix m = camera;
                if (layer.ScrollSpeed != Vector2.One)
                    m = m * Matrix.CreateTranslation(camera.Translation * new Vector3(1.0f - layer.ScrollSpeed.X, 1.0f - layer.ScrollSpeed.Y, 0.0f) * -1.0f);

                batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, m);
                foreach (Item item in layer.Items)
                {
                    TextureItem ti = item as TextureItem;
                    if (ti == null || !ti.Visible)
                        continue;
                    SpriteEffects effects = SpriteEffects.None;
                    if (ti.FlipHorizontally)
                        effects |= SpriteEffects.FlipHorizontally;
                    if (ti.FlipVertically)
                        effects |= SpriteEffects.FlipVertically;
                    batch.Draw(ti.texture, ti.Position, null, ti.TintColor, ti.Rotation, ti.Origin, ti.Scale, effects, 0.0f);
                }
                batch.End();
            }
        }

        static TextureItem ReadTextureItem(XElement xi)
        {
            TextureItem ti = new TextureItem();
            if (xi.Element("Rotation") != null)
                ti.Rotation = XmlConvert.ToSingle(xi.Element("Rotation").Value);
            if (xi.Element("Scale") != null)
                ti.Scale = ReadVector2(xi.Element("Scale"));
            if (xi.Element("Origin") != null)
                ti.Origin = ReadVector2(xi.Element("Origin"));
            if (xi.Element("TintColor") != null)
                ti.TintColor = ReadColor(xi.Element("TintColor"));
            if (xi.Element("FlipHorizontally") != null)
                ti.FlipHorizontally = XmlConvert.ToBoolean(xi.Element("FlipHorizontally").Value);
            if (xi.Element("FlipVertically") != null)
                ti.FlipVertically = XmlConvert.ToBoolean(xi.Element("FlipVertically").Value);
            ti.asset_name = (string)xi.Element("asset_name");
            return ti;
        }

        static Dictionary<string, CustomProperty> ReadCustomProperties(XElement xcp, List<CustomProperty> itemLinks)
        {
            Dictionary<string, CustomProperty> properties = new Dictionary<string, CustomProperty>();
            if (xcp == null)
                return properties;
            foreach (XElement xp in xcp.Elements("Property"))
            {
                CustomProperty cp = new CustomProperty();
                cp.name = (string)xp.Attribute("Name");
                switch ((string)xp.Attribute("Type"))
                {
                    case "string":
                        cp.value = xp.Element("string").Value;
                        break;
                    case "bool":
                        cp.value = XmlConvert.ToBoolean(xp.Element("boolean").Value);
                        break;
                    case "Vector2":
                        cp.value = ReadVector2(xp.Element("Vector2"));
                        break;
                    case "Color":
                        cp.value = ReadColor(xp.Element("Color"));
                        break;
                    case "Item":
                        cp.value = xp.Element("string").Value;
                        itemLinks.Add(cp);
                        break;
                    default:
                        throw new Exception("Unknown GLEED2D property type: " + (string)xp.Attribute("Type"));
                }
                properties[cp.name] = cp;
            }
            return properties;
        }

        static bool ReadBool(XAttribute a)
        {
            return a == null || XmlConvert.ToBoolean(a.Value);
        }

        static Vector2 ReadVector2(XElement e)
        {
            return new Vector2(XmlConvert.ToSingle(e.Element("X").Value), XmlConvert.ToSingle(e.Element("Y").Value));
        }

        static Color ReadColor(XElement e)
        {
            return new Color(XmlConvert.ToByte(e.Element("R").Value), XmlConvert.ToByte(e.Element("G").Value),
                XmlConvert.ToByte(e.Element("B").Value), XmlConvert.ToByte(e.Element("A").Value));
        }
    }

    public class Layer
    {
        public bool Visible = true;
        public List<Item> Items = new List<Item>();
        public Vector2 ScrollSpeed = Vector2.One;
    }

    public class CustomProperty
    {
        public string name;
        /// <summary>
        /// A string, bool, Vector2, Color, or the Item the property points at.
        /// </summary>
        public object value;
    }

    public class Item
    {
        public string Name;
        public bool Visible = true;
        public Vector2 Position;
        public Dictionary<string, CustomProperty> CustomProperties = new Dictionary<string, CustomProperty>();
    }

    public class TextureItem : Item
    {
        public float Rotation;
        public Vector2 Scale = Vector2.One;
        public Vector2 Origin;
        public Color TintColor = Color.White;
        public bool FlipHorizontally;
        public bool FlipVertically;
        public string asset_name;
        public Texture2D texture;
    }

    public class RectangleItem : Item
    {
        public float Width;
        public float Height;

        /// <summary>
        /// The rectangle in world space, its top-left corner at Position.
        /// </summary>
        public Rectangle GetRectnage
        {
            get { return new Rectangle((int)Position.X, (int)Position.Y, (int)Width, (int)Height); }
        }
    }

    public class PathItem : Item
    {
        /// <summary>
        /// The path's points in world space, in the order they are walked.
        /// </summary>
        public Vector2[] WorldPoints;
    }
}
