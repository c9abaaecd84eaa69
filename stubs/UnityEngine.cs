// Stand-in for the Unity engine (UnityEngine). Unity is not rebuilt: this is a plain scene of objects
// and components with the members the game's scripts call - lookups, messages, coroutines on game
// time, transforms, a straight-line NavMeshAgent and raycasts against boxes. Host.cs runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string _name;
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString () {
			return name + " (" + GetType ().FullName + ")";
		}

		public static implicit operator bool (Object obj) {
			return !ReferenceEquals (obj, null) && !obj._destroyed;
		}

		// Like Unity, the object goes at the end of the frame.
		public static void Destroy (Object obj) {
			Host._toDestroy.Add (obj);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject _copy = ((GameObject)original).Clone (null);
			_copy.name = original.name + "(Clone)";
			_copy.transform.position = position;
			_copy.transform.rotation = rotation;
			return _copy;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component> ();
		bool _active = true;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = Attach (new Transform ());
			Host._objects.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy {
			get { return _active && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			_active = value;
			if (!value) {
				Host.EndRoutinesOfInactive ();
			}
		}

		T Attach<T> (T component) where T : Component {
			component._gameObject = this;
			_components.Add (component);
			return component;
		}

		public T AddComponent<T> () where T : Component, new () {
			return Attach (new T ());
		}

		public T GetComponent<T> () {
			return _components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return _components.OfType<T> ().ToArray ();
		}

		public T GetComponentInChildren<T> (bool includeInactive = false) {
			return GetComponentsInChildren<T> (includeInactive).FirstOrDefault ();
		}

		// The object itself first, then depth first; below it a child that is not active in the
		// hierarchy (inactive, or under an inactive object) is skipped with all under it unless
		// includeInactive.
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			List<T> _found = new List<T> ();
			Collect (_found, includeInactive, true);
			return _found.ToArray ();
		}

		void Collect<T> (List<T> found, bool includeInactive, bool isRoot) {
			if (!isRoot && !includeInactive && !activeInHierarchy) {
				return;
			}
			found.AddRange (_components.OfType<T> ());
			foreach (Transform _child in transform._children) {
				_child.gameObject.Collect (found, includeInactive, false);
			}
		}

		public static GameObject Find (string name) {
			return Host._objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Host._objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
		}

		// Components are copied field by field as they are; children are cloned under the copy.
		internal GameObject Clone (Transform parent) {
			GameObject _copy = new GameObject (name) { tag = tag, layer = layer, _active = _active };
			if (parent != null) {
				_copy.transform.parent = parent;
			}
			_copy.transform.localPosition = transform.localPosition;
			_copy.transform.localRotation = transform.localRotation;
			foreach (Component _component in _components.Where (c => !(c is Transform))) {
				Component _clone = _copy.Attach (_component.Copy ());
				if (_clone is MonoBehaviour) {
					((MonoBehaviour)_clone)._started = false;
				}
			}
			foreach (Transform _child in transform._children.ToArray ()) {
				_child.gameObject.Clone (_copy.transform);
			}
			return _copy;
		}
	}

	public class Component : Object {
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		internal Component Copy () {
			return (Component)MemberwiseClone ();
		}

		public T GetComponent<T> () { return _gameObject.GetComponent<T> (); }
		public T[] GetComponents<T> () { return _gameObject.GetComponents<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return _gameObject.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T> (includeInactive); }
	}

	public class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 _position = position;
				Quaternion _rotation = rotation;
				if (_parent != null) {
					_parent._children.Remove (this);
				}
				_parent = value;
				if (value != null) {
					value._children.Add (this);
				}
				position = _position;
				rotation = _rotation;
			}
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return _children.Count; } }

		public Transform GetChild (int index) {
			return _children [index];
		}

		public void LookAt (Transform target) {
			Vector3 _direction = target.position - position;
			if (_direction.magnitude > 0) {
				rotation = Quaternion.LookRotation (_direction);
			}
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle);
		}

		public Vector3 InverseTransformPoint (Vector3 point) {
			return Quaternion.Inverse (rotation) * (point - position);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool _started;

		// Runs to the first yield at once; Host resumes it on game time.
		public void StartCoroutine (IEnumerator routine) {
			Host.StartRoutine (this, routine);
		}
	}

	public sealed class WaitForSeconds {
		internal readonly float _seconds;

		public WaitForSeconds (float seconds) {
			_seconds = seconds;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	public class Collider : Behaviour {
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3 (1, 1, 1);
	}

	public class SphereCollider : Collider {
	}

	public class CapsuleCollider : Collider {
	}

	public class Renderer : Behaviour {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class Camera : Behaviour {
	}

	public class Animation : Behaviour {
	}

	public class Animator : Behaviour {
		public float speed = 1;
		// The last trigger set, so a run can show it.
		public string lastTrigger;

		public void SetTrigger (string name) {
			lastTrigger = name;
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	// No motion is simulated.
	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
		public float drag;
		public Vector3 velocity;

		public void AddForce (Vector3 force) {
		}
	}

	// Each frame Host moves an enabled, resumed agent straight toward its destination at speed.
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public float stoppingDistance;
		bool _isStopped;
		Vector3? _destination;

		public Vector3 destination {
			get { return _destination ?? transform.position; }
			set { _destination = value; }
		}
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return Vector3.Distance (transform.position, destination); } }

		public void Stop () { _isStopped = true; }
		public void Resume () { _isStopped = false; }

		internal void Move (float deltaTime) {
			if (_isStopped || _destination == null) {
				return;
			}
			Vector3 _way = destination - transform.position;
			float _step = speed * deltaTime;
			transform.position = _way.magnitude <= _step ? destination : transform.position + _way.normalized * _step;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {
		// Against enabled BoxColliders of active objects, as axis-aligned boxes; a box that holds the
		// origin is passed over.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 _direction = direction.normalized;
			foreach (GameObject _object in Host._objects.Where (o => o.activeInHierarchy)) {
				foreach (BoxCollider _box in _object.GetComponents<BoxCollider> ().Where (b => b.enabled)) {
					Vector3 _min = _object.transform.position + _box.center - _box.size * 0.5f;
					Vector3 _max = _min + _box.size;
					float _distance;
					if (!Inside (origin, _min, _max) && Enter (origin, _direction, _min, _max, out _distance) &&
					    _distance <= maxDistance && _distance < hitInfo.distance) {
						hitInfo = new RaycastHit { collider = _box, distance = _distance };
					}
				}
			}
			return hitInfo.collider != null;
		}

		static bool Inside (Vector3 point, Vector3 min, Vector3 max) {
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
		}

		static bool Enter (Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance) {
			float _near = 0, _far = float.MaxValue;
			float[] _o = { origin.x, origin.y, origin.z }, _d = { direction.x, direction.y, direction.z };
			float[] _lo = { min.x, min.y, min.z }, _hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (_d [i]) < 1e-9f) {
					if (_o [i] < _lo [i] || _o [i] > _hi [i]) {
						distance = 0;
						return false;
					}
					continue;
				}
				float _t1 = (_lo [i] - _o [i]) / _d [i], _t2 = (_hi [i] - _o [i]) / _d [i];
				_near = Math.Max (_near, Math.Min (_t1, _t2));
				_far = Math.Min (_far, Math.Max (_t1, _t2));
			}
			distance = _near;
			return _near <= _far;
		}
	}

	public static class LayerMask {
		static readonly List<string> _layers = new List<string> { "Default" };

		// Each name gets one number; "Default" is 0.
		public static int NameToLayer (string layerName) {
			if (!_layers.Contains (layerName)) {
				_layers.Add (layerName);
			}
			return _layers.IndexOf (layerName);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application {
		static string _persistentDataPath;

		// A folder that lasts between runs; the host may point it elsewhere (tests use a temporary one).
		public static string persistentDataPath {
			get {
				if (_persistentDataPath == null) {
					_persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StreetGame");
				}
				Directory.CreateDirectory (_persistentDataPath);
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		// Every script has OnApplicationQuit at once; Host.quitCalled tells the host to end.
		public static void Quit () {
			Host.Quit ();
		}
	}
}
