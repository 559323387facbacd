// Host example: small helpers that build scene objects the way the Unity editor would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Kit
{
	// A new object under parent with the given components.
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	// An inactive object out of the scene's play, as a prefab asset is.
	public static GameObject Prefab(string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(go);
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	// A text with a LocObject, as the scene's translated labels are.
	public static Text Loc(string name, Transform parent, int id)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		go.AddComponent<Text>();
		go.AddComponent<LocObject>().id = id;
		go.SetActive(true);
		return go.GetComponent<Text>();
	}

	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		var b = Add<Button>(name, parent);
		b.onClick.AddListener(onClick);
		return b;
	}

	// A button whose onClick names a method of target, as a serialized listener does (kept on Instantiate).
	public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
	{
		var b = Add<Button>(name, parent);
		b.onClick.AddPersistentListener(target, method, args);
		return b;
	}

	// A button with a translated label child (LocObject id) whose onClick names a method of target.
	public static Button LocButton(string name, Transform parent, int label, UnityEngine.Object target, string method, params object[] args)
	{
		var b = Button(name, parent, target, method, args);
		Loc("label", b.transform, label);
		return b;
	}

	public static InputField Input(string name, Transform parent)
	{
		return Obj(name, parent, typeof(InputField), typeof(Outline)).GetComponent<InputField>();
	}

	// Fills every empty engine-typed field of behaviour (GameObject, Transform, Text, Image, Button...)
	// with a new child named after the field, as the scene's objects wired in the inspector;
	// empty lists and arrays are made, as Unity's serializer makes them.
	public static T Wire<T>(T behaviour, params string[] skip) where T : MonoBehaviour
	{
		var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (var field in type.GetFields(flags | BindingFlags.DeclaredOnly))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || skip.Contains(field.Name))
					continue;
				if (field.GetValue(behaviour) is UnityEngine.Object current && current != null)
					continue;
				var ft = field.FieldType;
				if (field.GetValue(behaviour) == null && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
					field.SetValue(behaviour, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
				else if (ft == typeof(GameObject))
					field.SetValue(behaviour, Obj(field.Name, behaviour.transform));
				else if (ft == typeof(Transform) || ft == typeof(RectTransform))
					field.SetValue(behaviour, Obj(field.Name, behaviour.transform).transform);
				else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(GameObject).Assembly)
					field.SetValue(behaviour, Obj(field.Name, behaviour.transform, ft == typeof(InputField) ? new[] { ft, typeof(Outline) } : new[] { ft }).GetComponent(ft));
			}
		return behaviour;
	}

	public static void Hide(params GameObject[] objects)
	{
		foreach (var go in objects)
			go.SetActive(false);
	}
}
