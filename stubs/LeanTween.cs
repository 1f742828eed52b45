// Stand-in for the LeanTween tweening library: moves, scales and turns transforms over frames.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four ease types exist in this stub; LeanTween itself defines many more, such as
/// easeInOutQuad and easeOutBounce.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad, easeInBack, easeOutElastic }

public class LTDescr
{
	internal GameObject target;
	internal Vector3 from, to;
	internal Vector3[] path;
	internal Action<Transform, Vector3> set;
	internal float time, elapsed;
	LeanTweenType ease = LeanTweenType.linear;
	bool pingPong, orientToPath;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; return this; }
	public LTDescr setOrientToPath(bool orient) { orientToPath = orient; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

	internal bool Step(float dt)
	{
		elapsed += dt;
		float r = time <= 0 ? 1 : elapsed / time;
		bool done = !pingPong && r >= 1;
		if (pingPong)
		{
			int cycle = (int)r;
			r -= cycle;
			if (cycle % 2 == 1)
				r = 1 - r;
		}
		else
			r = Mathf.Min(r, 1);
		float e = Ease(r);
		if (path == null)
			set(target.transform, from + (to - from) * e);
		else
			MoveAlongPath(target.transform, e);
		return done;
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad:
				return 1 - (1 - t) * (1 - t);
			case LeanTweenType.easeInBack:
				return t * t * (2.70158f * t - 1.70158f);
			case LeanTweenType.easeOutElastic:
				return t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * Math.PI / 0.3f)) + 1;
			default:
				return t;
		}
	}

	void MoveAlongPath(Transform t, float e)
	{
		if (path.Length < 2)
		{
			if (path.Length == 1)
				t.localPosition = path[0];
			return;
		}
		float length = 0;
		for (int k = 1; k < path.Length; k++)
			length += Vector3.Distance(path[k - 1], path[k]);
		float goal = Mathf.Clamp01(e) * length;
		int i = 1;
		while (i < path.Length - 1 && goal > Vector3.Distance(path[i - 1], path[i]))
		{
			goal -= Vector3.Distance(path[i - 1], path[i]);
			i++;
		}
		float seg = Vector3.Distance(path[i - 1], path[i]);
		Vector3 p = seg > 0 ? Vector3.Lerp(path[i - 1], path[i], goal / seg) : path[i];
		t.localPosition = p;
		if (orientToPath && p != path[i])
			t.LookAt(t.parent != null ? t.parent.TransformPoint(path[i]) : path[i]);
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		return Add(go, time, go.transform.localPosition, to, (t, v) => t.localPosition = v);
	}

	/// <summary>
	/// This stub moves along straight segments between the points; LeanTween itself reads this
	/// array as bezier curves of four points each.
	/// </summary>
	public static LTDescr moveLocal(GameObject go, Vector3[] path, float time)
	{
		LTDescr d = Add(go, time, Vector3.zero, Vector3.zero, null);
		d.path = path;
		return d;
	}

	public static LTDescr moveLocalX(GameObject go, float x, float time)
	{
		return Add(go, time, new Vector3(go.transform.localPosition.x, 0, 0), new Vector3(x, 0, 0),
			(t, v) => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z));
	}

	public static LTDescr moveLocalY(GameObject go, float y, float time)
	{
		return Add(go, time, new Vector3(0, go.transform.localPosition.y, 0), new Vector3(0, y, 0),
			(t, v) => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z));
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		return Add(go, time, go.transform.localScale, to, (t, v) => t.localScale = v);
	}

	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
	{
		return Add(go, time, go.transform.localEulerAngles, to, (t, v) => t.localEulerAngles = v);
	}

	public static void cancel(GameObject go)
	{
		tweens.RemoveAll(d => ReferenceEquals(d.target, go));
	}

	public static bool isTweening(GameObject go)
	{
		return tweens.Exists(d => ReferenceEquals(d.target, go) && d.target != null);
	}

	static LTDescr Add(GameObject go, float time, Vector3 from, Vector3 to, Action<Transform, Vector3> set)
	{
		if (runner == null || runner.gameObject == null)
		{
			var host = new GameObject("~LeanTween");
			GameObject.DontDestroyOnLoad(host);
			runner = host.AddComponent<LeanTweenRunner>();
		}
		var d = new LTDescr { target = go, time = time, from = from, to = to, set = set };
		tweens.Add(d);
		return d;
	}

	internal static void Advance(float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d))
				continue;
			if (d.target == null)
				tweens.Remove(d);
			else if (d.Step(dt))
			{
				tweens.Remove(d);
				d.onComplete?.Invoke();
			}
		}
	}
}

class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Advance(Time.deltaTime);
	}
}
