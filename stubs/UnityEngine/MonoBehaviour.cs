// Stand-in for UnityEngine.MonoBehaviour: the frame loop's messages (run by Host), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableSent;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// called by GameObject.AddComponent and the cloner
		internal void Added()
		{
			if (Host.suspendAwake == 0 && !gameObject.isAsset && gameObject.activeInHierarchy) Activate();
		}
		internal void Activate()
		{
			if (!awoken) { awoken = true; Host.Call(this, "Awake"); }
			if (isEnabled && !onEnableSent && !destroyed && gameObject.activeInHierarchy) { onEnableSent = true; Host.Call(this, "OnEnable"); }
		}
		internal void Deactivate()
		{
			if (onEnableSent) { onEnableSent = false; Host.Call(this, "OnDisable"); }
			StopAllCoroutines();
		}
		internal void EnableChanged(bool value)
		{
			if (gameObject.isAsset || Host.suspendAwake > 0) return;
			if (value) Activate();
			else if (onEnableSent) { onEnableSent = false; Host.Call(this, "OnDisable"); }
		}

		// ---- Invoke
		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 }); }
		/// <summary>
		/// Nothing checks repeatRate here, unlike Unity, which throws a UnityException for a rate
		/// that is above zero but not above 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }

		// ---- coroutines
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Host.Invoke(this, Host.FindMethod(GetType(), methodName, value != null), value);
			if (r is IEnumerator e) return StartCoroutine(e);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			Host.coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) c.Stop(); }
	}
}
