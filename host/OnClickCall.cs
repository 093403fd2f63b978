// Part of the start (host/). Stands in for a Button's persistent OnClick entry, which Unity keeps in
// the scene or prefab file: a target object, a method name and an optional argument. Kept as a
// component so that Instantiate copies it with the prefab and points it at the clone's own target.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class OnClickCall : MonoBehaviour
{
	public Object target;
	public string method;
	/// <summary>0: no argument, 1: intArg, 2: boolArg.</summary>
	public int argKind;
	public int intArg;
	public bool boolArg;

	public void Set(Object target, string method)
	{
		Bind(target, method, 0);
	}

	public void Set(Object target, string method, int arg)
	{
		intArg = arg;
		Bind(target, method, 1);
	}

	public void Set(Object target, string method, bool arg)
	{
		boolArg = arg;
		Bind(target, method, 2);
	}

	void Bind(Object target, string method, int argKind)
	{
		this.target = target;
		this.method = method;
		this.argKind = argKind;
		Find();
	}

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(Call);
	}

	void Call()
	{
		if (!target) {
			Debug.LogWarning("OnClick target missing on " + name);
			return;
		}
		MethodInfo m = Find();
		object[] args = argKind == 0 ? new object[0] : argKind == 1 ? new object[] { intArg } : new object[] { boolArg };
		try {
			m.Invoke(target, args);
		} catch (TargetInvocationException e) {
			throw e.InnerException;
		}
	}

	/// <summary>Checks the binding when it is made, as the inspector only offers existing methods.</summary>
	MethodInfo Find()
	{
		int count = argKind == 0 ? 0 : 1;
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			if (m.Name == method && m.GetParameters().Length == count) {
				return m;
			}
		}
		throw new System.ArgumentException("no method " + method + " with " + count + " argument(s) on " + target.GetType().Name);
	}
}
