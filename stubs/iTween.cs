// Stand-in for iTween (a tween library), written from what the game calls: ValueTo, ScaleTo, MoveTo, RotateAdd, Stop, Hash.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One component per tween, added to the tweened GameObject. All work happens in Update:
/// wait out the delay, read the start value, then ease towards the end value each frame.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInSine, easeOutSine, easeInOutSine,
		easeInCirc, easeOutCirc, easeInOutCirc,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInBack, easeOutBack, easeInOutBack,
		easeInBounce, easeOutBounce, easeInOutBounce,
	}

	public enum LoopType { none, loop, pingPong }

	enum Kind { Value, Scale, Move, Rotate }

	Kind kind;
	Hashtable args;
	float duration = 1f, delay, waited, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;
	bool running, stopped, reverse, intValue;
	// ValueTo uses x only; the others use all three axes.
	Vector3 from, to;

	// ---------------------------------------------------------------- public API

	/// <summary>Key/value pairs into a Hashtable whose keys are read without regard to case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args == null) return table;
		// An odd count is logged and the complete pairs before the last argument are kept;
		// iTween's Hash logs the error and returns null instead.
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: odd number of arguments; the last one is ignored");
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

	/// <summary>Removes every tween on target; they do nothing more, even this frame.</summary>
	public static void Stop(GameObject target)
	{
		if (!target) return;
		iTween[] tweens = target.GetComponents<iTween>();
		if (tweens == null) return;
		foreach (iTween tween in tweens) tween.Kill();
	}

	// ---------------------------------------------------------------- setup

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (!target) { Debug.LogError("iTween: target GameObject is null or destroyed"); return; }
		// Copy so later changes by the caller don't matter and keys are case-insensitive either way.
		Hashtable copy = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args != null) foreach (DictionaryEntry e in args) copy[e.Key.ToString()] = e.Value;

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = copy;
		// Only "time" sets the length here; a "speed" key, which iTween uses in place of "time",
		// is ignored.
		tween.duration = ReadFloat(copy, "time", 1f);
		tween.delay = ReadFloat(copy, "delay", 0f);
		tween.ease = ReadEnum(copy, "easetype", EaseType.easeOutExpo);
		tween.loop = ReadEnum(copy, "looptype", LoopType.none);
		if (kind == Kind.Value)
		{
			object f = copy["from"], t = copy["to"];
			tween.intValue = f is int && t is int;
			tween.from = new Vector3(ReadFloat(copy, "from", 0f), 0f, 0f);
			tween.to = new Vector3(ReadFloat(copy, "to", 0f), 0f, 0f);
		}
	}

	static float ReadFloat(Hashtable args, string key, float fallback)
	{
		object v = args[key];
		if (v == null) return fallback;
		try { return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture); }
		catch (Exception) { Debug.LogError("iTween: bad number for \"" + key + "\": " + v); return fallback; }
	}

	static T ReadEnum<T>(Hashtable args, string key, T fallback) where T : struct
	{
		object v = args[key];
		if (v == null) return fallback;
		if (v is T) return (T)v;
		T parsed;
		if (Enum.TryParse(v.ToString(), true, out parsed)) return parsed;
		Debug.LogError("iTween: unknown " + key + " \"" + v + "\"");
		return fallback;
	}

	// ---------------------------------------------------------------- running

	void Kill()
	{
		if (stopped) return;
		stopped = true;
		Destroy(this);
	}

	void Begin()
	{
		running = true;
		if (kind == Kind.Value) return;

		// An older running tween of the same kind on this object gives way to this one.
		iTween[] others = gameObject.GetComponents<iTween>();
		if (others != null)
			foreach (iTween other in others)
				if (!ReferenceEquals(other, this) && other.running && !other.stopped && other.kind == kind) other.Kill();

		Transform tr = transform;
		switch (kind)
		{
			case Kind.Scale:
				from = tr.localScale;
				to = new Vector3(ReadFloat(args, "x", from.x), ReadFloat(args, "y", from.y), ReadFloat(args, "z", from.z));
				break;
			case Kind.Move:
				// "islocal" or not, positions are treated as local.
				from = tr.localPosition;
				to = new Vector3(ReadFloat(args, "x", from.x), ReadFloat(args, "y", from.y), ReadFloat(args, "z", from.z));
				break;
			case Kind.Rotate:
				from = tr.localRotation.eulerAngles;
				to = from + new Vector3(ReadFloat(args, "x", 0f), ReadFloat(args, "y", 0f), ReadFloat(args, "z", 0f));
				break;
		}
	}

	void Update()
	{
		if (stopped) return;
		// Scaled frame time is used even when "ignoretimescale" is set, a key iTween honours by
		// using real time.
		float dt = Time.deltaTime;
		if (!running)
		{
			waited += dt;
			if (waited < delay) return;
			dt = waited - delay;
			// No "onstart" message is sent when a tween begins, unlike iTween, which sends it to
			// "onstarttarget" or the tweened object.
			Begin();
		}

		elapsed += dt;
		if (elapsed < duration)
		{
			float p = elapsed / duration;
			Apply(Ease(ease, reverse ? 1f - p : p));
			return;
		}

		// End of a pass: exact end value, then oncomplete.
		Apply(reverse ? 0f : 1f);
		if (stopped) return;
		Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
		if (stopped) return;

		switch (loop)
		{
			case LoopType.none:
				Kill();
				break;
			case LoopType.loop:
				elapsed = duration > 0f ? elapsed % duration : 0f;
				break;
			case LoopType.pingPong:
				elapsed = duration > 0f ? elapsed % duration : 0f;
				reverse = !reverse;
				break;
		}
	}

	// Sets the tweened value for eased fraction e (0 = start, 1 = end; may overshoot).
	void Apply(float e)
	{
		Vector3 v = e == 1f ? to : e == 0f ? from : from + (to - from) * e;
		switch (kind)
		{
			case Kind.Value:
				if (intValue) Send("onupdate", "onupdatetarget", (int)Math.Round(v.x));
				else Send("onupdate", "onupdatetarget", v.x);
				break;
			// Scale, move and rotate tweens send no "onupdate" here; iTween sends it each frame
			// for every kind of tween.
			case Kind.Scale: transform.localScale = v; break;
			case Kind.Move: transform.localPosition = v; break;
			case Kind.Rotate: transform.localRotation = Quaternion.Euler(v); break;
		}
	}

	// Sends the method named by args[methodKey] to args[targetKey] (default: the tweened object).
	void Send(string methodKey, string targetKey, object value)
	{
		string method = args[methodKey] as string;
		if (string.IsNullOrEmpty(method)) return;
		object t = args[targetKey];
		GameObject target = t == null ? gameObject : t as GameObject;
		if (target == null && t is Component) target = ((Component)t).gameObject;
		if (!target) return;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	// ---------------------------------------------------------------- easing curves

	static float Ease(EaseType type, float t)
	{
		const float s = 1.70158f, s2 = s * 1.525f;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Cube(1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * Cube(1f - t);
			case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
			case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
			case EaseType.easeOutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? Ease(EaseType.easeInCirc, 2f * t) / 2f : 0.5f + Ease(EaseType.easeOutCirc, 2f * t - 1f) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				return t < 0.5f ? Ease(EaseType.easeInExpo, 2f * t) / 2f : 0.5f + Ease(EaseType.easeOutExpo, 2f * t - 1f) / 2f;
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
			case EaseType.easeInOutBack:
				{
					float u = 2f * t;
					if (u < 1f) return u * u * ((s2 + 1f) * u - s2) / 2f;
					u -= 2f;
					return (u * u * ((s2 + 1f) * u + s2) + 2f) / 2f;
				}
			case EaseType.easeInBounce: return 1f - OutBounce(1f - t);
			case EaseType.easeOutBounce: return OutBounce(t);
			case EaseType.easeInOutBounce:
				return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : 0.5f + OutBounce(2f * t - 1f) / 2f;
			default: return t; // linear
		}
	}

	static float Cube(float x) { return x * x * x; }

	static float OutBounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
