// Stand-in for the Unity engine (UnityEngine): the JNI bridge. There is no JVM: a Java class is
// a C# object that the start registers under its class name, and a method call reaches that
// object's method of the same name, with the arguments that the method's signature names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct jvalue
	{
		public bool z;
		public int i;
		public long j;
		public float f;
		public IntPtr l;
	}

	public static class AndroidJNI
	{
		class MethodRef { public string name, sig; }
		static Dictionary<string, object> classes = new Dictionary<string, object>();
		static Dictionary<long, object> handles = new Dictionary<long, object>();
		static long next = 1;

		// The Java class (matched by its simple name at the end of a JNI path) and its one instance.
		public static void RegisterClass(string simpleName, object instance) { classes[simpleName] = instance; }
		// Delivers a message to a game object on the next frame, as UnityPlayer.UnitySendMessage does.
		public static void UnitySendMessage(string objectName, string method, string message)
		{
			Runtime.nextFrame.Add(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go != null) go.SendMessage(method, message);
				else Debug.LogWarning("UnitySendMessage: no object " + objectName);
			});
		}

		static IntPtr Handle(object o)
		{
			if (o == null) return IntPtr.Zero;
			long h = next++;
			handles[h] = o;
			return new IntPtr(h);
		}
		static object Get(IntPtr p) { object o; return handles.TryGetValue(p.ToInt64(), out o) ? o : null; }

		public static int AttachCurrentThread() { return 0; }
		public static IntPtr FindClass(string name)
		{
			string simple = name.Substring(name.LastIndexOf('/') + 1);
			object instance;
			return classes.TryGetValue(simple, out instance) ? Handle(new[] { instance }) : IntPtr.Zero;
		}
		public static IntPtr GetStaticFieldID(IntPtr cls, string name, string sig) { return Handle(name); }
		public static IntPtr GetStaticObjectField(IntPtr cls, IntPtr field)
		{
			object[] c = Get(cls) as object[];
			return c == null ? IntPtr.Zero : Handle(c[0]);
		}
		public static IntPtr GetMethodID(IntPtr cls, string name, string sig) { return Get(cls) == null ? IntPtr.Zero : Handle(new MethodRef { name = name, sig = sig }); }
		public static IntPtr NewGlobalRef(IntPtr obj) { return obj; }
		public static IntPtr NewStringUTF(string s) { return Handle(s); }
		public static string GetStringUTFChars(IntPtr str) { return Get(str) as string; }

		static object Call(IntPtr obj, IntPtr method, jvalue[] args)
		{
			object target = Get(obj);
			MethodRef m = Get(method) as MethodRef;
			if (target == null || m == null)
			{
				Debug.LogWarning("JNI call on a null object or method (the class was not looked up yet)");
				return null;
			}
			string sig = m.sig.Substring(1, m.sig.IndexOf(')') - 1);
			List<object> values = new List<object>();
			for (int i = 0, a = 0; i < sig.Length; i++, a++)
			{
				char t = sig[i];
				if (t == 'L') { i = sig.IndexOf(';', i); values.Add(Get(args[a].l)); }
				else if (t == 'Z') values.Add(args[a].z);
				else if (t == 'I') values.Add(args[a].i);
				else if (t == 'J') values.Add(args[a].j);
				else if (t == 'F') values.Add(args[a].f);
				else throw new NotSupportedException("JNI argument type " + t);
			}
			MethodInfo mi = target.GetType().GetMethod(m.name, BindingFlags.Public | BindingFlags.Instance);
			if (mi == null) throw new MissingMethodException(target.GetType().Name, m.name);
			return mi.Invoke(target, values.ToArray());
		}
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr method, jvalue[] args) { object r = Call(obj, method, args); return r is string ? Handle(r) : IntPtr.Zero; }
		public static int CallIntMethod(IntPtr obj, IntPtr method, jvalue[] args) { return Convert.ToInt32(Call(obj, method, args)); }
	}
}
