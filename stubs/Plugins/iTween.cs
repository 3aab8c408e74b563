// Stand-in for the iTween animation library. Each tween is an iTween component on the tweened
// object, stepped by its Update over Time.deltaTime; it calls the named "onupdate" and "oncomplete"
// methods by SendMessage on their targets. Easing is iTween's default (easeOutExpo) or "linear".
// With "ignoretimescale" it steps over the unscaled frame time instead.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private enum Kind { Value, MoveTo, MoveBy, LookTo, ScaleTo }

	private static readonly List<iTween> _running = new List<iTween>();

	private Kind _kind;
	private Hashtable _args;
	private float _time;
	private float _delay;
	private float _elapsed;
	private float _realtime;
	private bool _linear;
	private bool _unscaled;
	private bool _started;
	private bool _done;
	private bool _isVector;
	private float _fromF;
	private float _toF;
	private Vector3 _from;
	private Vector3 _to;
	private Vector3 _moved;
	private Quaternion _fromRot;
	private Quaternion _toRot;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// An odd last argument is dropped here; iTween instead logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, Kind.LookTo, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }

	public static void LookTo(GameObject target, Vector3 looktarget, float time)
	{
		LookTo(target, Hash("looktarget", looktarget, "time", time));
	}

	// Ends every tween running on the object, without calling its oncomplete.
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in _running.ToArray())
		{
			if (tween == null || tween.gameObject == target)
				tween.End();
		}
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._args = args;
		tween._time = Number(args, "time", 1f);
		tween._delay = Number(args, "delay", 0f);
		// Any easetype but "linear", such as "easeInOutQuad", runs as easeOutExpo here; iTween
		// eases by each named type.
		tween._linear = "linear".Equals(args["easetype"]);
		tween._unscaled = true.Equals(args["ignoretimescale"]);
		tween._realtime = Time.realtimeSinceStartup;
		if (kind == Kind.Value)
		{
			// Only Vector3 and numbers are tweened; the Color, Vector2 and Rect that iTween's
			// ValueTo accepts fail the number conversion here.
			tween._isVector = args["from"] is Vector3;
			if (tween._isVector)
			{
				tween._from = (Vector3)args["from"];
				tween._to = (Vector3)args["to"];
			}
			else
			{
				tween._fromF = Number(args, "from", 0f);
				tween._toF = Number(args, "to", 0f);
			}
		}
		_running.Add(tween);
	}

	// Hashtable numbers come as float, int or double.
	private static float Number(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		return value == null ? fallback : Convert.ToSingle(value);
	}

	private void Update()
	{
		if (_done)
			return;
		float dt = _unscaled ? Time.realtimeSinceStartup - _realtime : Time.deltaTime;
		_realtime = Time.realtimeSinceStartup;
		if (_delay > 0f)
		{
			_delay -= dt;
			if (_delay > 0f)
				return;
			dt = -_delay;
		}
		if (!_started)
		{
			Begin();
			_started = true;
		}
		_elapsed += dt;
		float p = _time > 0f ? Math.Min(_elapsed / _time, 1f) : 1f;
		Apply(p >= 1f ? 1f : _linear ? p : 1f - (float)Math.Pow(2.0, -10.0 * p));
		if (p >= 1f)
		{
			_done = true;
			Call("oncomplete", null);
			End();
		}
	}

	// Start values are taken when the tween begins, after its delay, as iTween does.
	private void Begin()
	{
		switch (_kind)
		{
			case Kind.MoveTo:
				_from = true.Equals(_args["islocal"]) ? transform.localPosition : transform.position;
				// Only a Vector3 position is read; iTween also takes a Transform or separate x, y
				// and z.
				_to = (Vector3)_args["position"];
				break;
			case Kind.MoveBy:
				_to = new Vector3(Number(_args, "x", 0f), Number(_args, "y", 0f), Number(_args, "z", 0f));
				_moved = Vector3.zero;
				break;
			case Kind.LookTo:
				_fromRot = transform.rotation;
				_toRot = Quaternion.LookRotation((Vector3)_args["looktarget"] - transform.position);
				break;
			case Kind.ScaleTo:
				_from = transform.localScale;
				_to = (Vector3)_args["scale"];
				break;
		}
	}

	private void Apply(float e)
	{
		object value = null;
		switch (_kind)
		{
			case Kind.Value:
				if (_isVector)
					value = Vector3.Lerp(_from, _to, e);
				else
					value = _fromF + (_toF - _fromF) * e;
				break;
			case Kind.MoveTo:
				if (true.Equals(_args["islocal"]))
					transform.localPosition = Vector3.Lerp(_from, _to, e);
				else
					transform.position = Vector3.Lerp(_from, _to, e);
				break;
			case Kind.MoveBy:
				Vector3 moved = _to * e;
				transform.Translate(moved - _moved);
				_moved = moved;
				break;
			case Kind.LookTo:
				transform.rotation = Quaternion.Slerp(_fromRot, _toRot, e);
				break;
			case Kind.ScaleTo:
				transform.localScale = Vector3.Lerp(_from, _to, e);
				break;
		}
		Call("onupdate", value);
	}

	private void Call(string key, object value)
	{
		// iTween's "...params" callback arguments are ignored: oncomplete gets null, onupdate the
		// ValueTo value or null.
		string method = _args[key] as string;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject target = _args[key + "target"] as GameObject;
		if ((object)target == null)
			target = gameObject;
		if (target != null)
			target.SendMessage(method, value);
	}

	private void End()
	{
		_done = true;
		_running.Remove(this);
		if (this != null)
			Destroy(this);
	}

	private void OnDestroy()
	{
		_running.Remove(this);
	}
}
