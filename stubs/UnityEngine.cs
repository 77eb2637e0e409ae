// Stand-in for the UnityEngine engine, which no registry serves and which is not rebuilt here: only
// the types and members that the scripts in src/ and the host call, each doing its plain work.
// Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal bool itsDestroyed;

		// A destroyed object equals null and is false, as the scripts' static fields expect.
		public static bool operator ==(Object theLeft, Object theRight)
		{
			return theLeft ? (object)theLeft == (object)theRight : !theRight;
		}

		public static bool operator !=(Object theLeft, Object theRight)
		{
			return !(theLeft == theRight);
		}

		public static implicit operator bool(Object theObject)
		{
			return !ReferenceEquals(theObject, null) && !theObject.itsDestroyed;
		}

		public override bool Equals(object theOther)
		{
			return base.Equals(theOther);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal Object Clone()
		{
			return (Object)MemberwiseClone();
		}

		public static T Instantiate<T>(T theOriginal) where T : Object
		{
			return (T)(Object)Engine.Instantiate(theOriginal as GameObject, null);
		}

		public static T Instantiate<T>(T theOriginal, Vector3 thePosition, Quaternion theRotation) where T : Object
		{
			// The rotation is ignored here, unlike Unity, which applies it. The position becomes
			// the copy's local position, which equals its world position because the copy has no
			// parent.
			return (T)(Object)Engine.Instantiate(theOriginal as GameObject, thePosition);
		}

		public static void Destroy(Object theObject)
		{
			// Only a GameObject is queued here; Unity's Destroy also takes a component and removes
			// just that component.
			Engine.itsDestroyRequests.Add(theObject as GameObject);
		}
	}

	public class GameObject : Object
	{
		public string tag;

		internal List<Component> itsComponents = new List<Component>();

		public GameObject(string theName)
		{
			name = theName;
			AddComponent<Transform>();
		}

		public Transform transform
		{
			get { return (Transform)itsComponents[0]; }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T theComponent = new T();
			theComponent.gameObject = this;
			itsComponents.Add(theComponent);
			return theComponent;
		}

		public T GetComponent<T>()
		{
			foreach (Component theComponent in itsComponents) if (theComponent is T theFound) return theFound;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return itsComponents.FindAll(theComponent => theComponent is T).ConvertAll(theComponent => (T)(object)theComponent).ToArray();
		}

		public static GameObject FindWithTag(string theTag)
		{
			// A tag that matches no object gives null in this stub, unlike Unity, which throws for
			// a tag that is not defined.
			return Engine.objects.Find(theObject => theObject.tag == theTag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public bool useGUILayout;

		public void StartCoroutine(IEnumerator theRoutine)
		{
			Engine.StartCoroutine(this, theRoutine);
		}

		public static void print(object theMessage)
		{
			Engine.output.WriteLine(theMessage);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;

		internal Transform itsParent;

		internal List<Transform> itsChildren = new List<Transform>();

		public Vector3 position
		{
			// World position is the sum of the local positions up the chain, with no rotation or
			// scale, unlike Unity's transform.
			get { return itsParent ? itsParent.position + localPosition : localPosition; }
			set { localPosition = itsParent ? value - itsParent.position : value; }
		}

		// A new parent keeps the world position.
		public Transform parent
		{
			get { return itsParent; }
			set
			{
				Vector3 thePosition = position;
				if (itsParent) itsParent.itsChildren.Remove(this);
				itsParent = value;
				if (value) value.itsChildren.Add(this);
				position = thePosition;
			}
		}

		public Transform Find(string theName)
		{
			return itsChildren.Find(theChild => theChild.gameObject.name == theName);
		}
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		public Material material = new Material();
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public float volume = 1.0f;

		public AudioClip clip;

		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip theClip, float theVolume)
		{
			// PlayOneShot only prints the clip and the volume here, while Unity plays the clip.
			Engine.output.WriteLine("sound " + theClip.name + " " + theVolume.ToString("0.00"));
		}
	}

	public class AudioListener : Component
	{
		public static float volume = 1.0f;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string theText)
		{
			text = theText;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float theX, float theY)
		{
			x = theX;
			y = theY;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0.0f, 0.0f); }
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float theX, float theY, float theZ)
		{
			x = theX;
			y = theY;
			z = theZ;
		}

		public static Vector3 operator +(Vector3 theLeft, Vector3 theRight)
		{
			return new Vector3(theLeft.x + theRight.x, theLeft.y + theRight.y, theLeft.z + theRight.z);
		}

		public static Vector3 operator -(Vector3 theLeft, Vector3 theRight)
		{
			return new Vector3(theLeft.x - theRight.x, theLeft.y - theRight.y, theLeft.z - theRight.z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}
	}

	public struct Matrix4x4
	{
		private System.Numerics.Matrix4x4 itsCells;

		public float this[int theRow, int theColumn]
		{
			get { return itsCells[theRow, theColumn]; }
			set { itsCells[theRow, theColumn] = value; }
		}

		public static Matrix4x4 identity
		{
			get { return new Matrix4x4 { itsCells = System.Numerics.Matrix4x4.Identity }; }
		}

		public Vector3 MultiplyPoint3x4(Vector3 thePoint)
		{
			float[] theResult = new float[3];
			for (int theRow = 0; theRow < 3; theRow++) theResult[theRow] = this[theRow, 0] * thePoint.x + this[theRow, 1] * thePoint.y + this[theRow, 2] * thePoint.z + this[theRow, 3];
			return new Vector3(theResult[0], theResult[1], theResult[2]);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public static int Clamp(int theValue, int theMin, int theMax) { return Math.Clamp(theValue, theMin, theMax); }

		public static float Clamp01(float theValue) { return Math.Clamp(theValue, 0.0f, 1.0f); }

		public static float Log(float theValue, float theBase) { return (float)Math.Log(theValue, theBase); }

		public static float Pow(float theValue, float thePower) { return (float)Math.Pow(theValue, thePower); }

		public static float Cos(float theRadians) { return (float)Math.Cos(theRadians); }

		public static float Sin(float theRadians) { return (float)Math.Sin(theRadians); }

		public static int RoundToInt(float theValue) { return (int)Math.Round(theValue); }

		public static int CeilToInt(float theValue) { return (int)Math.Ceiling(theValue); }

		public static int FloorToInt(float theValue) { return (int)Math.Floor(theValue); }

		public static int Min(int theLeft, int theRight) { return Math.Min(theLeft, theRight); }

		public static float Min(float theLeft, float theRight) { return Math.Min(theLeft, theRight); }
	}

	/// <summary>
	/// Settings kept as key=value lines in one file, read and written on each call, so that a new
	/// start reads what the last one saved. path is the stand-in's own: tests point it elsewhere.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		private static Dictionary<string, string> Read()
		{
			Dictionary<string, string> theValues = new Dictionary<string, string>();
			if (File.Exists(path))
			{
				foreach (string theLine in File.ReadAllLines(path))
				{
					int theSplit = theLine.IndexOf('=');
					if (0 < theSplit) theValues[theLine.Substring(0, theSplit)] = theLine.Substring(theSplit + 1);
				}
			}
			return theValues;
		}

		public static int GetInt(string theKey, int theDefault)
		{
			return Read().TryGetValue(theKey, out string theText) && int.TryParse(theText, out int theValue) ? theValue : theDefault;
		}

		public static void SetInt(string theKey, int theValue)
		{
			Dictionary<string, string> theValues = Read();
			theValues[theKey] = theValue.ToString();
			List<string> theLines = new List<string>();
			foreach (KeyValuePair<string, string> thePair in theValues) theLines.Add(thePair.Key + "=" + thePair.Value);
			File.WriteAllLines(path, theLines);
		}
	}

	public enum KeyCode
	{
		Mouse0 = 323
	}

	public static class Input
	{
		public static bool GetKey(KeyCode theKey)
		{
			// Only the left mouse button is read, held as Engine sets it; any other key gives
			// false, unlike Unity.
			return theKey == KeyCode.Mouse0 && Engine.mouseHeld;
		}
	}

	public static class Time
	{
		public static float time;

		public static float deltaTime = 0.02f;
	}

	public class WaitForSeconds
	{
		internal float itsSeconds;

		public WaitForSeconds(float theSeconds)
		{
			itsSeconds = theSeconds;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;

		public static int height { get; private set; } = 480;

		public static void SetResolution(int theWidth, int theHeight, bool theFullScreen)
		{
			// The new size applies at once here, while Unity applies a resolution change when the
			// current frame ends.
			width = theWidth;
			height = theHeight;
		}
	}

	public static class Application
	{
		public static bool isEditor
		{
			get { return false; }
		}

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public static class Random
	{
		private static System.Random itsRandom = new System.Random();

		// The maximum is excluded.
		public static int Range(int theMin, int theMax)
		{
			return itsRandom.Next(theMin, theMax);
		}
	}

	public class GUIStyle
	{
		public string name = string.Empty;
	}

	public class GUIContent
	{
		public string text, tooltip;

		public GUIContent(string theText, string theTooltip)
		{
			text = theText;
			tooltip = theTooltip;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float theX, float theY, float theWidth, float theHeight)
		{
			x = theX;
			y = theY;
			width = theWidth;
			height = theHeight;
		}
	}

	/// <summary>
	/// Each call records what it draws (Engine.drawn) at its screen rect through matrix, and answers
	/// the mouse there: a press for Button and SelectionGrid, a held mouse for HorizontalSlider.
	/// </summary>
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static string tooltip = string.Empty;

		// The pointer's place in theRect: (0, 0) at its top left, (1, 1) at its bottom right.
		private static Vector2 Draw(string theKind, Rect theRect, string theText)
		{
			Vector3 theFirst = matrix.MultiplyPoint3x4(new Vector3(theRect.x, theRect.y, 0.0f));
			Vector3 theLast = matrix.MultiplyPoint3x4(new Vector3(theRect.x + theRect.width, theRect.y + theRect.height, 0.0f));
			Engine.drawn.Add(string.Format("{0} {1:0},{2:0} {3:0}x{4:0} {5}", theKind, theFirst.x, theFirst.y, theLast.x - theFirst.x, theLast.y - theFirst.y, theText).TrimEnd());
			return new Vector2((Engine.mouse.x - theFirst.x) / (theLast.x - theFirst.x), (Engine.mouse.y - theFirst.y) / (theLast.y - theFirst.y));
		}

		private static bool IsOver(Vector2 thePlace)
		{
			return 0.0f <= thePlace.x && thePlace.x < 1.0f && 0.0f <= thePlace.y && thePlace.y < 1.0f;
		}

		public static void Label(Rect theRect, string theText, GUIStyle theStyle)
		{
			Draw("label", theRect, theText);
		}

		public static void Label(Rect theRect, GUIContent theContent)
		{
			if (IsOver(Draw("label", theRect, theContent.text))) tooltip = theContent.tooltip;
		}

		public static void DrawTexture(Rect theRect, Texture theTexture)
		{
			Draw("texture", theRect, theTexture.name);
		}

		public static bool Button(Rect theRect, string theText, GUIStyle theStyle)
		{
			// A button reports true in the frame the mouse is pressed over it, while Unity's
			// GUI.Button reports the click when the mouse is released over it.
			return IsOver(Draw("button " + theStyle.name, theRect, theText)) && Engine.mousePressed;
		}

		public static int SelectionGrid(Rect theRect, int theSelected, Texture[] theImages, int theColumns, GUIStyle theStyle)
		{
			Vector2 thePlace = Draw("grid " + theStyle.name, theRect, "selected " + theSelected);
			int theRows = (theImages.Length + theColumns - 1) / theColumns;
			int theCell = (int)(thePlace.y * theRows) * theColumns + (int)(thePlace.x * theColumns);
			return Engine.mousePressed && IsOver(thePlace) && theCell < theImages.Length ? theCell : theSelected;
		}

		public static float HorizontalSlider(Rect theRect, float theValue, float theLeft, float theRight, GUIStyle theSlider, GUIStyle theThumb)
		{
			Vector2 thePlace = Draw("slider", theRect, "value " + theValue);
			return Engine.mouseHeld && IsOver(thePlace) ? theLeft + (theRight - theLeft) * thePlace.x : theValue;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Takes effect at the end of the frame.
		public static void LoadScene(string theName)
		{
			Engine.itsPendingScene = theName;
		}
	}
}
