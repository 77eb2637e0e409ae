// Stand-in for the engine's frame loop (part of the UnityEngine stand-in): the scene's objects, the
// messages sent by name, coroutines, mouse input and what GUI drew, run one fixed time step a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private class Routine
		{
			public MonoBehaviour itsOwner;
			public IEnumerator itsSteps;
			public int itsFrame;
			public float itsTime;
		}

		public static TextWriter output = Console.Out;

		public static bool quit;

		/// <summary>The scene's live objects, children included; prefabs are not among them.</summary>
		public static List<GameObject> objects = new List<GameObject>();

		/// <summary>What GUI drew in the last frame, an item a line.</summary>
		public static List<string> drawn = new List<string>();

		internal static Vector2 mouse;
		internal static bool mouseHeld;
		internal static bool mousePressed;
		internal static List<GameObject> itsDestroyRequests = new List<GameObject>();
		internal static string itsPendingScene;

		private static Dictionary<string, Action> itsScenes = new Dictionary<string, Action>();
		private static Dictionary<(Type, string), MethodInfo> itsMessages = new Dictionary<(Type, string), MethodInfo>();
		private static HashSet<Component> itsStarted = new HashSet<Component>();
		private static List<Routine> itsRoutines = new List<Routine>();
		private static int itsFrame;

		/// <summary>theBuilder makes the scene's objects and hands each root to Add.</summary>
		public static void RegisterScene(string theName, Action theBuilder)
		{
			itsScenes[theName] = theBuilder;
		}

		/// <summary>Starts afresh: output goes to theOutput and the scene theName is loaded.</summary>
		public static void Start(TextWriter theOutput, string theName)
		{
			output = theOutput;
			quit = mouseHeld = mousePressed = false;
			itsPendingScene = null;
			itsDestroyRequests.Clear();
			LoadScene(theName);
		}

		public static void LoadScene(string theName)
		{
			foreach (GameObject theObject in objects.ToArray()) Kill(theObject);
			itsRoutines.Clear();
			itsStarted.Clear();
			itsScenes[theName]();
			AwakeFrom(0);
		}

		public static void Add(GameObject theRoot)
		{
			objects.Add(theRoot);
			foreach (Transform theChild in theRoot.transform.itsChildren) Add(theChild.gameObject);
		}

		/// <summary>Camera: world (0, 0) at the screen's centre, 80 pixels a unit, y up.</summary>
		public static Vector2 ToScreen(Vector3 thePosition)
		{
			return new Vector2(Screen.width / 2 + 80.0f * thePosition.x, Screen.height / 2 - 80.0f * thePosition.y);
		}

		/// <summary>Presses the mouse at the screen point (theX, theY, y down) for one frame.</summary>
		public static void Press(float theX, float theY)
		{
			mouse = new Vector2(theX, theY);
			mouseHeld = mousePressed = true;
			Frame();
			mousePressed = false;
		}

		public static void Release()
		{
			mouseHeld = false;
			Frame();
		}

		/// <summary>Update and OnGUI go only to started components, as Start comes before them.</summary>
		public static void Frame()
		{
			itsFrame++;
			// Time advances by Time.deltaTime each frame whatever the real time taken, unlike
			// Unity, where it follows the measured frame time.
			Time.time = itsFrame * Time.deltaTime;
			foreach (MonoBehaviour theBehaviour in Behaviours(objects))
			{
				if (itsStarted.Add(theBehaviour) && Send(theBehaviour, "Start") is IEnumerator theSteps) StartCoroutine(theBehaviour, theSteps);
			}
			if (mousePressed)
			{
				// The OnMouseDown target is the first listed object with such a method whose
				// centre lies within 20 pixels of the pointer on each axis. No colliders are used,
				// unlike Unity, which raycasts against colliders.
				GameObject theTarget = objects.Find(theObject => IsUnderMouse(theObject) && theObject.itsComponents.Exists(theComponent => Message(theComponent, "OnMouseDown") != null));
				if (theTarget) foreach (MonoBehaviour theBehaviour in Behaviours(new List<GameObject> { theTarget })) Send(theBehaviour, "OnMouseDown");
			}
			foreach (MonoBehaviour theBehaviour in Behaviours(objects).FindAll(itsStarted.Contains)) Send(theBehaviour, "Update");
			foreach (Routine theRoutine in itsRoutines.ToArray())
			{
				if (!theRoutine.itsOwner) itsRoutines.Remove(theRoutine);
				else if (theRoutine.itsFrame < itsFrame && theRoutine.itsTime <= Time.time + 0.001f) Step(theRoutine);
			}
			drawn.Clear();
			foreach (MonoBehaviour theBehaviour in Behaviours(objects).FindAll(itsStarted.Contains))
			{
				GUI.matrix = Matrix4x4.identity;
				GUI.tooltip = string.Empty;
				Send(theBehaviour, "OnGUI");
			}
			foreach (GameObject theObject in itsDestroyRequests) Kill(theObject);
			itsDestroyRequests.Clear();
			if (itsPendingScene != null)
			{
				string theName = itsPendingScene;
				itsPendingScene = null;
				LoadScene(theName);
			}
		}

		internal static void StartCoroutine(MonoBehaviour theOwner, IEnumerator theSteps)
		{
			Routine theRoutine = new Routine { itsOwner = theOwner, itsSteps = theSteps };
			itsRoutines.Add(theRoutine);
			Step(theRoutine);
		}

		/// <summary>Copies theOriginal with its children and components; Awake goes to the copy at once.</summary>
		internal static GameObject Instantiate(GameObject theOriginal, Vector3? thePosition)
		{
			int theFirst = objects.Count;
			GameObject theCopy = Copy(theOriginal, null);
			if (thePosition.HasValue) theCopy.transform.localPosition = thePosition.Value;
			Add(theCopy);
			AwakeFrom(theFirst);
			return theCopy;
		}

		private static GameObject Copy(GameObject theOriginal, Transform theParent)
		{
			GameObject theCopy = (GameObject)theOriginal.Clone();
			theCopy.itsComponents = new List<Component>();
			foreach (Component theComponent in theOriginal.itsComponents)
			{
				Component theNew = (Component)theComponent.Clone();
				theNew.gameObject = theCopy;
				theCopy.itsComponents.Add(theNew);
				if (theNew is Renderer theRenderer) theRenderer.material = new Material { mainTextureOffset = theRenderer.material.mainTextureOffset };
			}
			theCopy.transform.itsParent = theParent;
			theCopy.transform.itsChildren = new List<Transform>();
			if (theParent) theParent.itsChildren.Add(theCopy.transform);
			foreach (Transform theChild in theOriginal.transform.itsChildren) Copy(theChild.gameObject, theCopy.transform);
			return theCopy;
		}

		private static void AwakeFrom(int theFirst)
		{
			foreach (MonoBehaviour theBehaviour in Behaviours(objects.GetRange(theFirst, objects.Count - theFirst))) Send(theBehaviour, "Awake");
		}

		private static void Kill(GameObject theObject)
		{
			theObject.itsDestroyed = true;
			foreach (Component theComponent in theObject.itsComponents) theComponent.itsDestroyed = true;
			foreach (Transform theChild in theObject.transform.itsChildren.ToArray()) Kill(theChild.gameObject);
			if (theObject.transform.itsParent) theObject.transform.itsParent.itsChildren.Remove(theObject.transform);
			objects.Remove(theObject);
		}

		private static bool IsUnderMouse(GameObject theObject)
		{
			Vector2 thePoint = ToScreen(theObject.transform.position);
			return Math.Abs(thePoint.x - mouse.x) <= 20.0f && Math.Abs(thePoint.y - mouse.y) <= 20.0f;
		}

		private static void Step(Routine theRoutine)
		{
			if (!theRoutine.itsSteps.MoveNext())
			{
				itsRoutines.Remove(theRoutine);
				return;
			}
			theRoutine.itsFrame = itsFrame;
			theRoutine.itsTime = theRoutine.itsSteps.Current is WaitForSeconds theWait ? Time.time + theWait.itsSeconds : 0.0f;
		}

		private static List<MonoBehaviour> Behaviours(List<GameObject> theObjects)
		{
			List<MonoBehaviour> theBehaviours = new List<MonoBehaviour>();
			foreach (GameObject theObject in theObjects) foreach (Component theComponent in theObject.itsComponents) if (theComponent is MonoBehaviour theBehaviour) theBehaviours.Add(theBehaviour);
			return theBehaviours;
		}

		private static MethodInfo Message(Component theComponent, string theName)
		{
			(Type, string) theKey = (theComponent.GetType(), theName);
			if (!itsMessages.TryGetValue(theKey, out MethodInfo theMethod)) itsMessages[theKey] = theMethod = theKey.Item1.GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return theMethod;
		}

		private static object Send(MonoBehaviour theBehaviour, string theName)
		{
			MethodInfo theMethod = Message(theBehaviour, theName);
			return theMethod?.Invoke(theBehaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
