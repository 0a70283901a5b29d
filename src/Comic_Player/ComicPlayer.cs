/*
 * Plays a scripted comic. LoadComic reads the comic's XML description and loads every image and
 * sound its frames reference into parallel name and asset lists. Play resets playback to frame 1.
 * Each Update adds game time, moves to the next frame once the current one has run its length, and
 * re-poses every image and the zoom window for the current time. Posing finds the keyframe segment
 * that contains that time and runs one-shot tweeners over it, using shared scratch fields. Draw
 * renders the current frame's images through the zoom window inside the screen's safe area.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ThirtySevenDaysToDie.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using XNATweener;

namespace ThirtySevenDaysToDie.Comic_Player
{
	public class ComicPlayer
	{
		public string ComicName { get { return comicName; } }
		
		/// <summary>
		/// Reads the description from the content manager's root plus
		/// Common_Content/&lt;path&gt;&lt;comicName&gt;.xml, while assets are loaded through the
		/// manager as &lt;path&gt;&lt;ObjectName&gt;. Returns this so a new player can be created
		/// and loaded in one expression.
		/// </summary>
		public ComicPlayer LoadComic(string path, string comicName, ContentManager manager) 
		{	
			bool loaded = true;
			Exception error = null;
			try
			{
				using (StreamReader r = new StreamReader(manager.RootDirectory + "Common_Content/" + path + comicName + ".xml"))
				{
					string things = r.ReadToEnd();
					using (StringReader i = new StringReader(things))
					{
						// The extra types let the serializer accept ComicImage and ComicSound
						// objects inside the Comic graph.
						XmlSerializer x = new XmlSerializer(typeof(Comic), new Type[] { typeof(ComicImage), typeof(ComicSound) });
						theComic = (Comic)x.Deserialize(i);
					}
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// Only access, deserialization (XmlSerializer reports those as
				// InvalidOperationException) and I/O errors are caught here; any other exception
				// leaves the method.
				loaded = false;
				error = ex;
			}
			catch (InvalidOperationException ex)
			{
				loaded = false;
				error = ex;
			}
			catch (IOException ex)
			{
				loaded = false;
				error = ex;
			}
			
			if (loaded)
			{
				// Each image or sound object in each frame is loaded, so an object used in several
				// frames gets one slot per use. images and imageNames are filled in the same order
				// and stay index-aligned, which Draw relies on.
				foreach (ComicFrame comicFrame in theComic.ListOfComicFrames)
				{
					foreach (ComicObject comicObject in comicFrame.ListOfComicObjects)
					{
						if (comicObject.ObjectType == ComicObjectType.Image)
						{
							images.Add(manager.Load<Texture2D>(path + comicObject.ObjectName));
							imageNames.Add(comicObject.ObjectName);
						}
						if (comicObject.ObjectType == ComicObjectType.Sound)
						{
							sounds.Add(manager.Load<SoundEffect>(path + comicObject.ObjectName));
							soundNames.Add(comicObject.ObjectName);
						}
					}
				}
			}
			else
			{
				// Only the inner exception is printed, which for deserialization errors holds the
				// XML problem. The player then keeps the default Comic after calling its
				// Initialize.
				if (error.InnerException != null)
					Console.WriteLine(error.InnerException);
				theComic.Initialize();
			}
			this.comicName = comicName;
			
			return this;
		}
		
		/// <summary>
		/// Runs on finalization: drops the comic and empties the asset and name lists.
		/// </summary>
		~ComicPlayer()
		{
			theComic = null;
			if (images != null) { images.Clear(); images = null; }
			if (imageNames != null) { imageNames.Clear(); imageNames = null; }
			if (sounds != null) { sounds.Clear(); sounds = null; }
			if (soundNames != null) { soundNames.Clear(); soundNames = null; }
		}
		
		public void Initialize()
		{
			// Frame IDs are 1-based and run from 1 to NumberOfFrames.
			currentFrameID = 1;
			frameLength = theComic.GetFrame(currentFrameID).FrameLength;
			comicTime = TimeSpan.Zero;
		}
		
		public void Play()
		{
			Initialize();
			isPlaying = true;
		}
		
		/// <summary>
		/// Jumps to the start of the next frame without waiting for its time, and stops playback
		/// when it moves past the last frame. Objects are posed at time zero so the new frame shows
		/// its opening state before the next Update.
		/// </summary>
		public void Skip()
		{
			currentFrameID++;
			if (currentFrameID < theComic.NumberOfFrames + 1)
			{
				frameLength = theComic.GetFrame(currentFrameID).FrameLength;
				comicTime = TimeSpan.Zero;                        
			}
			else
			{
				isPlaying = false;
				return;
			}
			
			foreach (ComicObject comicObject in theComic.GetFrame(currentFrameID).ListOfComicObjects)
			{
				if (comicObject.ObjectType == ComicObjectType.Image)
				{
					TweenImage(comicObject, comicTime);
				}

				if (comicObject.ObjectType == ComicObjectType.Sound)
				{
					TweenSound(comicObject, comicTime);
				}
			}

			TweenZoomWindow(comicTime);
		}
		
		public bool Update(GameTime time)
		{           
			if (!isPlaying)
				return false;
			
			// When a frame ends, the leftover time is dropped. For example, a 2 s frame that is
			// reached at 2.016 s starts the next frame at 0, not at 0.016.
			comicTime = comicTime.Add(TimeSpan.FromMilliseconds(time.ElapsedGameTime.TotalMilliseconds));
			if (comicTime >= frameLength)
			{
				currentFrameID++;
				// An ID equal to NumberOfFrames is still a valid frame. One past it ends playback
				// and returns false without posing anything.
				if (currentFrameID < theComic.NumberOfFrames + 1)
				{
					frameLength = theComic.GetFrame(currentFrameID).FrameLength;
					comicTime = TimeSpan.Zero;                        
				}
				else
				{
					isPlaying = false;
					return false;
				}
			}
			
			// Poses are recomputed from comicTime on each call rather than advanced step by step.
			foreach (ComicObject comicObject in theComic.GetFrame(currentFrameID).ListOfComicObjects)
			{
				if (comicObject.ObjectType == ComicObjectType.Image)
				{
					TweenImage(comicObject, comicTime);
				}

				if (comicObject.ObjectType == ComicObjectType.Sound)
				{
					TweenSound(comicObject, comicTime);
				}
			}

			TweenZoomWindow(comicTime);
			return true;
		}
		
		public void Draw(SpriteBatch batch)
		{
			if (!isPlaying)
				return;
			
			Viewport v = GlobalData.GraphicsDevice.Viewport;
			// Narrows the viewport to the safe area for the comic; the saved viewport v is
			// restored after batch.End.
			GlobalData.GraphicsDevice.Viewport = new Viewport((int)UIData.SAFEAREA.X, (int)UIData.SAFEAREA.Y, GlobalData.GraphicsDevice.Viewport.Width - (int)UIData.SAFEAREA.X * 2, GlobalData.GraphicsDevice.Viewport.Height - (int)UIData.SAFEAREA.Y * 2);
			                                                                 
			// Comic coordinates assume a 1280x720 screen, and these factors shrink them into the
			// safe area. For example, a safe-area X of 64 gives (1280 - 128) / 1280 = 0.9.
			float scaleVPX = (1280f - (UIData.SAFEAREA.X * 2f)) / 1280f;
			float scaleVPY = (720f - (UIData.SAFEAREA.Y * 2f)) / 720f;
			// The zoom window is stretched to the full 1280x720 canvas. scaleX divides 1280 by the
			// window's W component and scaleY divides 720 by its Z component, so a W of 640 draws
			// at twice the size.
			float scaleX = 1280f / zoomWindow.W;
			float scaleY = 720f / zoomWindow.Z;
			
			batch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, Matrix.Identity);
			
			foreach (ComicObject comicObject in theComic.GetFrame(currentFrameID).ListOfComicObjects)
			{
				// i ends as the index of the first name in imageNames that matches the object, and
				// that index selects its texture in the parallel images list.
				int i = 0;
				
				if (comicObject.ObjectType == ComicObjectType.Image)
				{
					foreach (string name in imageNames)
					{
						if (name == comicObject.ObjectName)
							break;
						i++;
					}
					
					// Rotates, moves the object relative to the zoom window's origin, then scales;
					// Decompose yields the scaled position and scale. Example: X 740, window X 100
					// and scaleX 2 give 1280 before the safe-area factor is applied.
					Matrix origin = 
					Matrix.CreateFromYawPitchRoll(0.0f, 0.0f, MathHelper.ToRadians(comicObject.CurrentRotation)) * 
						Matrix.CreateTranslation(new Vector3(comicObject.CurrentPosition.X - zoomWindow.X, comicObject.CurrentPosition.Y - zoomWindow.Y, 0.0f)) * 
							Matrix.CreateScale(new Vector3(scaleX, scaleY, 1));
					
					Vector3 position, scale;
					Quaternion rotation;
					origin.Decompose(out scale, out rotation, out position);
					
					// The origin is the texture centre, so object positions place the image's
					// centre and rotation turns the image about it.
					batch.Draw(images[i], new Vector2(position.X * scaleVPX, position.Y * scaleVPY), null, Color.White, MathHelper.ToRadians(comicObject.CurrentRotation), new Vector2(images[i].Width / 2, images[i].Height / 2), new Vector2(scale.X * scaleVPX, scale.Y * scaleVPY), SpriteEffects.None, 0f);
				}
			}
			
			batch.End();
			GlobalData.GraphicsDevice.Viewport = v;
		}
		
		/// <summary>
		/// Builds the easing delegate from the method named by the point's Easing value on its
		/// Transition. CreateDelegate throws when no matching method is found.
		/// </summary>
		protected TweeningFunction GetTweeningFunction(ObjectPoint op)
		{
			return (TweeningFunction)Delegate.CreateDelegate(typeof(TweeningFunction), op.Transition, op.Easing.ToString());
		}
		
		protected TweeningFunction GetTweeningFunction(ZoomPoint zp)
		{
			return (TweeningFunction)Delegate.CreateDelegate(typeof(TweeningFunction), zp.Transition, zp.Easing.ToString());
		}
		
		protected void TweenImage(ComicObject co, TimeSpan setTime)
		{
			// The defaults span the whole path, from the first point to the last. The end time is
			// capped at the frame length.
			startingPosition = co.ObjectPath.First().Position;
			targetPosition = co.ObjectPath.Last().Position;
			startingRotation = co.ObjectPath.First().Rotation;
			targetRotation = co.ObjectPath.Last().Rotation;
			TimeSpan targetTime = co.ObjectPath.Last().EndTime;
			if (targetTime > frameLength) targetTime = frameLength;
			
			// The path is walked from its last point backwards. Each point whose start still lies
			// ahead of setTime becomes the target, and the first point already reached becomes the
			// segment start; isDone then skips the rest.
			co.ObjectPath.Reverse();
			bool isDone = false;
			TimeSpan startTime;
			ObjectPoint po;
			foreach (ObjectPoint op in co.ObjectPath)
			{
				if (!isDone)
				{
					startTime = op.StartTime;
					// PointIDs are matched against positions in the reversed list, so on a path of
					// several points the point with the highest ID reads its start time and values
					// from another element.
					if (op.PointID == co.ObjectPath.Count() - 1 && co.ObjectPath.Count() > 1)
						startTime = co.ObjectPath.ElementAt(co.ObjectPath.Count() - op.PointID).StartTime;
					if (startTime <= setTime)
					{
						if (op.PointID < co.ObjectPath.Count() - 1 || co.ObjectPath.Count() == 1)
						{
							startingPosition = op.Position;
							startingRotation = op.Rotation;
						}
						else
						{
							startingPosition = co.ObjectPath.ElementAt(co.ObjectPath.Count() - op.PointID).Position;
							startingRotation = co.ObjectPath.ElementAt(co.ObjectPath.Count() - op.PointID).Rotation;
						}
						
						// Example: a segment start of 1 s, a target of 3 s and a setTime of 2 s
						// give duration 2 and elapsed 1, so each tweener is advanced to the middle
						// of its easing curve.
						duration = (float)(targetTime.TotalSeconds - startTime.TotalSeconds);
						elapsed = (float)(setTime.TotalSeconds - startTime.TotalSeconds);
						
						// The easing is taken from a neighbouring element chosen by PointID, not
						// always from op itself.
						po = op;
						if (op.PointID == co.ObjectPath.Count() - 1 && co.ObjectPath.Count() > 1)
							po = co.ObjectPath.ElementAt(co.ObjectPath.Count() - op.PointID);
						else
							po = co.ObjectPath.ElementAt(co.ObjectPath.Count() - op.PointID - 1);
						
						tweenerX = new Tweener(startingPosition.X, targetPosition.X, TimeSpan.FromSeconds(duration), GetTweeningFunction(po));
						tweenerX.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));
						
						tweenerY = new Tweener(startingPosition.Y, targetPosition.Y, TimeSpan.FromSeconds(duration), GetTweeningFunction(po));
						tweenerY.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));
						
						tweenerRotation = new Tweener(startingRotation, targetRotation, TimeSpan.FromSeconds(duration), GetTweeningFunction(po));
						tweenerRotation.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));

						co.CurrentPosition = new Vector2(tweenerX.Position, tweenerY.Position);
						// Rotation is stored negated.
						co.CurrentRotation = -tweenerRotation.Position;
						isDone = true;
					}
					else
					{
						targetPosition = op.Position;
						targetRotation = op.Rotation;
						targetTime = op.StartTime;
						if (op.PointID == co.ObjectPath.Count() - 1 && co.ObjectPath.Count() > 1)
							targetTime = co.ObjectPath.ElementAt(co.ObjectPath.Count() - op.PointID).StartTime;
					}
				}
			}
			// The second Reverse returns the path to its stored order for later calls.
			co.ObjectPath.Reverse();
		}
		
		protected void TweenSound(ComicObject co, TimeSpan setTime)
		{
		}
		
		/// <summary>
		/// Uses the same backwards segment search as TweenImage, applied to the current frame's
		/// zoom keyframes and tweening all four window components.
		/// </summary>
		protected void TweenZoomWindow(TimeSpan setTime)
		{
			startingWindow = theComic.GetFrame(currentFrameID).ZoomPath.First().Window;
			targetWindow = theComic.GetFrame(currentFrameID).ZoomPath.Last().Window;
			TimeSpan targetTime = theComic.GetFrame(currentFrameID).ZoomPath.Last().EndTime;
			if (targetTime > theComic.GetFrame(currentFrameID).FrameLength) targetTime = theComic.GetFrame(currentFrameID).FrameLength;
			theComic.GetFrame(currentFrameID).ZoomPath.Reverse();

			bool isDone = false;
			TimeSpan startTime;
			ZoomPoint zo;
			foreach (ZoomPoint zp in theComic.GetFrame(currentFrameID).ZoomPath)
			{
				if (!isDone)
				{
					startTime = zp.StartTime;
					if (zp.PointID == theComic.GetFrame(currentFrameID).ZoomPath.Count() - 1 && theComic.GetFrame(currentFrameID).ZoomPath.Count() > 1)
						startTime = theComic.GetFrame(currentFrameID).ZoomPath.ElementAt(theComic.GetFrame(currentFrameID).ZoomPath.Count() - zp.PointID).StartTime;
					if (startTime <= setTime)
					{
						if (zp.PointID < theComic.GetFrame(currentFrameID).ZoomPath.Count() - 1 || theComic.GetFrame(currentFrameID).ZoomPath.Count() == 1)
						{
							startingWindow = zp.Window;
						}
						else
						{
							startingWindow = theComic.GetFrame(currentFrameID).ZoomPath.ElementAt(theComic.GetFrame(currentFrameID).ZoomPath.Count() - zp.PointID).Window;
						}
						
						duration = (float)(targetTime.TotalSeconds - startTime.TotalSeconds);
						elapsed = (float)(setTime.TotalSeconds - startTime.TotalSeconds);
						
						zo = zp;
						if (zp.PointID == theComic.GetFrame(currentFrameID).ZoomPath.Count() - 1 && theComic.GetFrame(currentFrameID).ZoomPath.Count() > 1)
							zo = theComic.GetFrame(currentFrameID).ZoomPath.ElementAt(theComic.GetFrame(currentFrameID).ZoomPath.Count() - zp.PointID);
						else
							zo = theComic.GetFrame(currentFrameID).ZoomPath.ElementAt(theComic.GetFrame(currentFrameID).ZoomPath.Count() - zp.PointID - 1);
						
						tweenerX = new Tweener(startingWindow.X, targetWindow.X, TimeSpan.FromSeconds(duration), GetTweeningFunction(zo));
						tweenerX.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));
						
						tweenerY = new Tweener(startingWindow.Y, targetWindow.Y, TimeSpan.FromSeconds(duration), GetTweeningFunction(zo));
						tweenerY.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));
						
						tweenerWidth = new Tweener(startingWindow.W, targetWindow.W, TimeSpan.FromSeconds(duration), GetTweeningFunction(zo));
						tweenerWidth.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));
						
						tweenerHeight = new Tweener(startingWindow.Z, targetWindow.Z, TimeSpan.FromSeconds(duration), GetTweeningFunction(zo));
						tweenerHeight.OneTimeUpdate(TimeSpan.FromSeconds(elapsed));
						
						// Each component goes back into the slot it came from: the tweened Z into
						// Z and the tweened W into W. Draw reads those slots for its scales.
						zoomWindow = new Vector4(tweenerX.Position, tweenerY.Position, tweenerHeight.Position, tweenerWidth.Position);
						isDone = true;
					}
					else
					{
						targetWindow = zp.Window;
						targetTime = zp.StartTime;
						if (zp.PointID == theComic.GetFrame(currentFrameID).ZoomPath.Count() - 1 && theComic.GetFrame(currentFrameID).ZoomPath.Count() > 1)
							targetTime = theComic.GetFrame(currentFrameID).ZoomPath.ElementAt(theComic.GetFrame(currentFrameID).ZoomPath.Count() - zp.PointID).StartTime;
					}
				}
			}
			theComic.GetFrame(currentFrameID).ZoomPath.Reverse();
		}
		
		private string comicName;
		private int currentFrameID;
		
		/// <summary>
		/// Replaced by deserialization in LoadComic; this default instance is what remains if
		/// loading fails.
		/// </summary>
		private Comic theComic = new Comic();
		private bool isPlaying;
		
		private List<Texture2D> images = new List<Texture2D>();
		private List<string> imageNames = new List<string>();
		
		private List<SoundEffect> sounds = new List<SoundEffect>();
		private List<string> soundNames = new List<string>();
		
		/// <summary>
		/// Scratch values shared by TweenImage and TweenZoomWindow, overwritten on every call.
		/// </summary>
		protected Vector2 startingPosition;
		protected Vector2 targetPosition;
		protected float startingRotation;
		protected float targetRotation;
		protected Vector4 startingWindow;
		protected Vector4 targetWindow;
		
		private TimeSpan comicTime = TimeSpan.Zero;
		private TimeSpan frameLength = TimeSpan.Zero;
		
		/// <summary>
		/// Current zoom window in comic coordinates, rewritten by TweenZoomWindow; X and Y are its
		/// origin.
		/// </summary>
		private Vector4 zoomWindow = new Vector4(0, 0, 1280, 720);

		protected Tweener tweenerX;
		protected Tweener tweenerY;
		protected Tweener tweenerRotation;
		protected Tweener tweenerWidth;
		protected Tweener tweenerHeight;
		/// <summary>
		/// Scratch seconds for the segment being tweened.
		/// </summary>
		private float elapsed;
		private float duration = 0.1f;
	}
}
