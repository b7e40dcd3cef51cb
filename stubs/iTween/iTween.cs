// Stand-in for the iTween plugin (see README).
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A tween is an iTween component on the moved object. After "delay" it runs for "time" (or, for a
/// move, scale or value, the distance over "speed") in the frame loop, eased by "easetype", sends
/// "onstart", "onupdate" and "oncomplete" by SendMessage (to "...target" or its own object, with
/// "...params"; a value tween's onupdate carries the current value) and then removes itself, unless
/// "looptype" is loop or pingPong. Hash keys are not case sensitive.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only ten of the plugin's ease types are listed, so after easeOutQuad their numbers differ
	/// from iTween's, where easeInOutQuad comes third. A name the plugin has but this list lacks
	/// falls back to linear in Setup.
	/// </summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeOutExpo,
		easeInCirc,
		linear,
		easeOutBounce,
		easeOutElastic,
	}

	/// <summary>
	/// Private here, unlike the plugin's public iTween.LoopType, so callers give looptype as a
	/// string or as anything whose ToString is a member name. Setup parses it without regard to
	/// case.
	/// </summary>
	enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	const string MOVE = "move", SCALE = "scale", VALUE = "value", SHAKE_POSITION = "shakeposition", SHAKE_ROTATION = "shakerotation";

	string _Kind;
	Hashtable _Args;
	float _Time, _DelayLeft, _RunningTime, _LastRealTime;
	EaseType _Ease;
	LoopType _Loop;
	bool _IgnoreTimeScale, _IsLocal, _Started, _Reverse, _Disposed;
	// From and to of a move, scale or Vector3 value; a float value uses x; a Color value uses _FromColor/_ToColor.
	Vector3 _From, _To;
	Color _FromColor, _ToColor;
	Quaternion _StartRotation;
	object _Value;

	#region Launch

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		var hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
		{
			hashTable.Add(args[i], args[i + 1]);
		}
		return hashTable;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, MOVE);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, SCALE);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		// Unlike iTween, which also refuses a ValueTo that has no onupdate callback, this stub
		// needs only from and to.
		if (args == null || !ContainsKey(args, "from") || !ContainsKey(args, "to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires a 'from' and a 'to' property.");
			return;
		}
		Launch(target, args, VALUE);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), SHAKE_POSITION);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, SHAKE_ROTATION);
	}

	static bool ContainsKey(Hashtable args, string key)
	{
		foreach (object k in args.Keys)
		{
			if (string.Equals(k as string, key, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	static void Launch(GameObject target, Hashtable args, string kind)
	{
		if (target == null || args == null)
		{
			return;
		}
		var clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			clean[entry.Key is string ? ((string)entry.Key).ToLowerInvariant() : entry.Key] = entry.Value;
		}

		// A new move, scale or shake takes over from the one of the same kind already on the object.
		if (kind != VALUE)
		{
			foreach (iTween running in target.GetComponents<iTween>())
			{
				if (running._Kind == kind && !running._Disposed)
				{
					running.Dispose();
				}
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.Setup(kind, clean);
	}

	void Setup(string kind, Hashtable args)
	{
		_Kind = kind;
		_Args = args;
		_Time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		_DelayLeft = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		_IgnoreTimeScale = args.Contains("ignoretimescale") && ToBool(args["ignoretimescale"]);
		_IsLocal = args.Contains("islocal") && ToBool(args["islocal"]);
		_Ease = EaseType.easeOutExpo;
		object ease = args["easetype"];
		if (ease is EaseType)
		{
			_Ease = (EaseType)ease;
		}
		else if (ease is string && !Enum.TryParse((string)ease, true, out _Ease))
		{
			_Ease = EaseType.linear;
		}
		_Loop = LoopType.none;
		object loop = args["looptype"];
		if (loop != null && !Enum.TryParse(loop.ToString(), true, out _Loop))
		{
			_Loop = LoopType.none;
		}
		_LastRealTime = Time.realtimeSinceStartup;
	}

	static float ToFloat(object value)
	{
		return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static bool ToBool(object value)
	{
		return value is bool ? (bool)value : string.Equals(value as string, "true", StringComparison.OrdinalIgnoreCase);
	}

	#endregion

	#region Frame loop

	void Update()
	{
		if (_Disposed || _Args == null)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		float delta = _IgnoreTimeScale ? now - _LastRealTime : Time.deltaTime;
		_LastRealTime = now;

		if (!_Started)
		{
			_DelayLeft -= delta;
			if (_DelayLeft > 0f)
			{
				return;
			}
			TweenStart();
		}
		else
		{
			_RunningTime += delta;
		}

		if (_RunningTime < _Time)
		{
			float percentage = _RunningTime / _Time;
			Apply(_Reverse ? 1f - percentage : percentage);
			CallBack("onupdate");
		}
		else
		{
			TweenComplete();
		}
	}

	void TweenStart()
	{
		_Started = true;
		Transform transform = this.transform;
		switch (_Kind)
		{
			case MOVE:
				_From = _IsLocal ? transform.localPosition : transform.position;
				_To = _From;
				object position = _Args["position"];
				if (position is Transform)
				{
					_To = _IsLocal ? ((Transform)position).localPosition : ((Transform)position).position;
				}
				else if (position is Vector3)
				{
					_To = (Vector3)position;
				}
				ReadAxes(ref _To);
				break;
			case SCALE:
				_From = transform.localScale;
				_To = _From;
				object scale = _Args["scale"];
				if (scale is Transform)
				{
					_To = ((Transform)scale).localScale;
				}
				else if (scale is Vector3)
				{
					_To = (Vector3)scale;
				}
				ReadAxes(ref _To);
				break;
			case VALUE:
				object from = _Args["from"], to = _Args["to"];
				if (from is Color)
				{
					_FromColor = (Color)from;
					_ToColor = (Color)to;
				}
				else if (from is Vector3 || from is Vector2)
				{
					_From = from is Vector2 ? (Vector3)(Vector2)from : (Vector3)from;
					_To = to is Vector2 ? (Vector3)(Vector2)to : (Vector3)to;
				}
				else
				{
					_From = new Vector3(ToFloat(from), 0f, 0f);
					_To = new Vector3(ToFloat(to), 0f, 0f);
				}
				break;
			case SHAKE_POSITION:
			case SHAKE_ROTATION:
				_To = _Args["amount"] is Vector3 ? (Vector3)_Args["amount"] : Vector3.zero;
				ReadAxes(ref _To);
				_From = _IsLocal ? transform.localPosition : transform.position;
				_StartRotation = transform.localRotation;
				break;
		}
		if (_Args.Contains("speed") && _Kind != SHAKE_POSITION && _Kind != SHAKE_ROTATION)
		{
			float distance = _Kind == VALUE && _Args["from"] is Color
				? Mathf.Abs(_ToColor.a - _FromColor.a) : Vector3.Distance(_From, _To);
			_Time = distance / ToFloat(_Args["speed"]);
		}
		CallBack("onstart");
	}

	void ReadAxes(ref Vector3 target)
	{
		if (_Args.Contains("x")) target.x = ToFloat(_Args["x"]);
		if (_Args.Contains("y")) target.y = ToFloat(_Args["y"]);
		if (_Args.Contains("z")) target.z = ToFloat(_Args["z"]);
	}

	void TweenComplete()
	{
		Apply(_Reverse ? 0f : 1f);
		if (_Kind == VALUE)
		{
			CallBack("onupdate");
		}
		switch (_Loop)
		{
			case LoopType.none:
				Dispose();
				break;
			case LoopType.loop:
				_RunningTime = 0f;
				Apply(0f);
				break;
			case LoopType.pingPong:
				_Reverse = !_Reverse;
				_RunningTime = 0f;
				break;
		}
		CallBack("oncomplete");
	}

	void Apply(float percentage)
	{
		// The end of the tween lands exactly on the target, whatever the curve gives there.
		float t = percentage >= 1f ? 1f : Ease(_Ease, percentage);
		Transform transform = this.transform;
		switch (_Kind)
		{
			case MOVE:
				Vector3 position = _From + (_To - _From) * t;
				if (_IsLocal)
				{
					transform.localPosition = position;
				}
				else
				{
					transform.position = position;
				}
				break;
			case SCALE:
				transform.localScale = _From + (_To - _From) * t;
				break;
			case VALUE:
				object from = _Args["from"];
				if (from is Color)
				{
					_Value = _FromColor + (_ToColor - _FromColor) * t;
				}
				else if (from is Vector3)
				{
					_Value = _From + (_To - _From) * t;
				}
				else if (from is Vector2)
				{
					_Value = (Vector2)(_From + (_To - _From) * t);
				}
				else
				{
					_Value = _From.x + (_To.x - _From.x) * t;
				}
				break;
			case SHAKE_POSITION:
				// Shakes are not eased: a random offset that shrinks to nothing at the end.
				Vector3 shake = RandomShake(1f - percentage);
				if (_IsLocal)
				{
					transform.localPosition = _From + shake;
				}
				else
				{
					transform.position = _From + shake;
				}
				break;
			case SHAKE_ROTATION:
				transform.localRotation = _StartRotation * Quaternion.Euler(RandomShake(1f - percentage));
				break;
		}
	}

	Vector3 RandomShake(float strength)
	{
		if (strength <= 0f)
		{
			return Vector3.zero;
		}
		return new Vector3(Random.Range(-_To.x, _To.x) * strength,
			Random.Range(-_To.y, _To.y) * strength,
			Random.Range(-_To.z, _To.z) * strength);
	}

	void CallBack(string callbackType)
	{
		string method = _Args[callbackType] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		object targetArg = _Args[callbackType + "target"];
		GameObject target = ReferenceEquals(targetArg, null) ? gameObject : targetArg as GameObject;
		if (target == null)
		{
			return;
		}
		object param = callbackType == "onupdate" && _Kind == VALUE ? _Value : _Args[callbackType + "params"];
		target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		_Disposed = true;
		Destroy(this);
	}

	#endregion

	#region Easing

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInCubic:
				return t * t * t;
			case EaseType.easeOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			case EaseType.easeInOutCubic:
				t *= 2f;
				if (t < 1f)
				{
					return 0.5f * t * t * t;
				}
				t -= 2f;
				return 0.5f * (t * t * t + 2f);
			case EaseType.easeOutExpo:
				return 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInCirc:
				return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f)
				{
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			case EaseType.easeOutElastic:
				if (t <= 0f)
				{
					return 0f;
				}
				const float period = 0.3f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
			default:
				return t;
		}
	}

	#endregion

	#region Path

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		if (target == null || path == null || path.Length == 0)
		{
			return;
		}
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		if (path == null)
		{
			return;
		}
		var points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++)
		{
			points[i] = path[i].position;
		}
		PutOnPath(target, points, percent);
	}

	/// <summary>
	/// The point at percent (0 to 1) along a Catmull-Rom curve through the points.
	/// </summary>
	static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
		{
			return path[0];
		}
		// Control points: the path with one extra point at each end, continuing the end segments,
		// or, for a closed path, wrapping around.
		int last = path.Length + 1;
		var pts = new Vector3[path.Length + 2];
		Array.Copy(path, 0, pts, 1, path.Length);
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[last] = pts[last - 1] + (pts[last - 1] - pts[last - 2]);
		if (pts[1] == pts[last - 1])
		{
			pts[0] = pts[last - 2];
			pts[last] = pts[2];
		}

		float t = Mathf.Clamp01(percent);
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		Vector3 a = pts[currPt], b = pts[currPt + 1], c = pts[currPt + 2], d = pts[currPt + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b);
	}

	#endregion
}
