/*
 * Copies values between SimpleJSON objects and the public fields of any object using reflection.
 * deserialize walks the target's public fields and passes each one found in the JSON to
 * updateField. updateField picks a conversion by the field's type and calls deserialize again for
 * nested objects, list elements and dictionary values. serialize goes the other way and recurses
 * for any field type it does not handle directly. Properties and non-public fields are never read
 * or written.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.Reflection;
using System;



public class SimpleJSONSerializer
{
	public SimpleJSONSerializer ()
	{

	}
	/// <summary>
	/// Returns the names of the fields that were set, in reflection order. Fields that are absent
	/// from the JSON keep their current values.
	/// </summary>
	public static List<string> deserialize(JSONClass json, object obj) 
	{
		Type type = obj.GetType();
		List< string> updatedFields = new List<string>();

		FieldInfo[] fields = type.GetFields();
		foreach(FieldInfo field in fields)
		{
			// A key that is missing compares equal to null here, so the field is skipped rather
			// than reset.
			if (json[field.Name] == null)
				continue;

			updatedFields.Add(field.Name);
			updateField(field, json, obj);
		}
		return updatedFields;
	}
	private static void updateField(FieldInfo f, JSONClass json, object obj)
	{
		// Primitive and string checks come first because the later branches call
		// Activator.CreateInstance on the field type. string has no parameterless constructor, so
		// it would fail there.
		if (f.FieldType == typeof(string))
		{
			f.SetValue(obj, (string)json[f.Name]);
		}
		else if (f.FieldType == typeof(float))
		{
			f.SetValue(obj, json[f.Name].AsFloat);
		}
		else if (f.FieldType == typeof(int))
		{
			f.SetValue(obj, json[f.Name].AsInt);
		}
		else if (f.FieldType == typeof(double))
		{
			f.SetValue(obj, json[f.Name].AsDouble);
		}
		else if (f.FieldType == typeof(bool))
		{
			f.SetValue(obj, json[f.Name].AsBool);
		}
		else if (f.FieldType == typeof(List<int>))
		{
			List<int> list = new List<int>();
			for (int i = 0; i < json[f.Name].AsArray.Count; i++) {
				list.Add(json[f.Name].AsArray[i].AsInt);
			}
			f.SetValue(obj, list);
		}
		else if (f.FieldType == typeof(List<string>))
		{
			List<string> list = new List<string>();
			for (int i = 0; i < json[f.Name].AsArray.Count; i++) {
				list.Add((string)json[f.Name].AsArray[i]);
			}
			f.SetValue(obj, list);
		}
		else if (Activator.CreateInstance(f.FieldType) is System.Collections.IList)//array
		{
			var arrayDataType = f.FieldType.GetGenericArguments()[0];
			var list = (System.Collections.IList) Activator.CreateInstance(f.FieldType);
			for (int i = 0; i < json[f.Name].AsArray.Count; i++) {
				var item = Activator.CreateInstance(arrayDataType);
				deserialize(json[f.Name].AsArray[i].AsObject, item);
				list.Add(item);
			}
			f.SetValue(obj, list);
		}
		else if (Activator.CreateInstance(f.FieldType) is System.Collections.IDictionary)
		{
			var dict = (System.Collections.IDictionary) Activator.CreateInstance(f.FieldType);
			var dictKeyType = f.FieldType.GetGenericArguments()[0];
			var dictValueType = f.FieldType.GetGenericArguments()[1];
			// For string-to-string dictionaries, each value's raw text is stored under its key.
			if(dictKeyType == typeof(string) && dictValueType == typeof(string))
			{
				foreach (string key in json[f.Name].AsObject.Keys) 
				{
					dict.Add(key, json[f.Name].AsObject[key].Value);
				}
				f.SetValue(obj, dict);
			} 
			else if(dictKeyType == typeof(int) && dictValueType == typeof(int))
			{
				foreach (string key in json[f.Name].AsObject.Keys) 
				{
					// Both key and value are parsed from text, so {"3":"7"} becomes 3 -> 7. Text
					// that is not a number makes int.Parse throw FormatException.
					dict.Add(int.Parse(key), int.Parse(json[f.Name].AsObject[key].Value));
				}
				f.SetValue(obj, dict);
			}
			else if(dictKeyType == typeof(string) && System.Activator.CreateInstance(dictValueType) is System.Collections.IDictionary)//inner dict
			{
				foreach (string key in json[f.Name].AsObject.Keys) 
				{
					JSONClass innerjson = json[f.Name].AsObject[key].AsObject;
					var innerDict = (System.Collections.IDictionary) Activator.CreateInstance(dictValueType);
					foreach (string key2 in innerjson.Keys)
						innerDict.Add(key2, innerjson[key2].AsInt);
					dict.Add(key, innerDict);
				}
				f.SetValue(obj, dict);
			}
			else 
			{
				// Values are created and filled recursively; int and float values are read as such.
				// Keys are parsed when the key type is int and added as strings otherwise.
				foreach (string key in json[f.Name].AsObject.Keys) 
				{
					// For int and float values this new instance is discarded and replaced by the
					// number that was read.
					var dictValue = Activator.CreateInstance(dictValueType);

					if (dictValueType == typeof(int))
						dictValue = json[f.Name].AsObject[key].AsInt;
					else if (dictValueType == typeof(float))
						dictValue = json[f.Name].AsObject[key].AsFloat;
					else
						deserialize(json[f.Name].AsObject[key].AsObject, dictValue);
					if(dictKeyType == typeof(int))
					{
						dict.Add(int.Parse(key), dictValue);
					}
					else
					{
						dict.Add(key, dictValue);
					}
					
				}
				f.SetValue(obj, dict);
			}
		}
		else // nested class
		{
			// Any other type is built with its parameterless constructor and filled from the JSON
			// object under the field's name.
			var nested = Activator.CreateInstance(f.FieldType);
			deserialize(json[f.Name].AsObject, nested);
			f.SetValue(obj, nested);
		}
	}

	/// <summary>
	/// Builds a new JSONClass with one entry per public field. If converting a field throws, the
	/// error is logged with the type and field name and the loop moves on to the next field.
	/// </summary>
	public static JSONClass serialize(object obj) 
	{
		Type type = obj.GetType();

		JSONClass result = new JSONClass();

		FieldInfo[] fields = type.GetFields();
		foreach(FieldInfo field in fields)
		{
			try {
				if (field.FieldType == typeof(string))
				{
					result[field.Name] = (string)field.GetValue(obj);
				}
				else if (field.FieldType == typeof(float))
				{
					result[field.Name].AsFloat = (float) field.GetValue(obj);
				}
				else if (field.FieldType == typeof(int))
				{
					result[field.Name].AsInt = (int) field.GetValue(obj);
				}
				else if (field.FieldType == typeof(double))
				{
					result[field.Name].AsDouble = (double) field.GetValue(obj);
				}
				else if (field.FieldType == typeof(bool))
				{
					// Booleans are written as the number 1 or 0.
					if ((bool)field.GetValue(obj) == true)
						result[field.Name].AsInt = 1;
					else
						result[field.Name].AsInt = 0;
				}
				else if (field.FieldType == typeof(List<int>))
				{
					JSONArray array = new JSONArray();
					List<int> list = field.GetValue(obj) as List<int>;
					for (int i = 0; i < list.Count; i++) 
						array.Add (new JSONData(list[i]));
					result[field.Name] = array;
				}
				else if (field.FieldType == typeof(List<string>))
				{
					JSONArray array = new JSONArray();
					List<string> list = field.GetValue(obj) as List<string>;
					for (int i = 0; i < list.Count; i++) 
						array.Add (new JSONData(list[i]));
					result[field.Name] = array;
				}
				else
				{
					// Every other value is serialized recursively through its own public fields.
					result[field.Name] = serialize(field.GetValue(obj));
				}
			} catch (Exception ex) {
				UnityEngine.Debug.LogError("Error data serialize : obj: " + obj.GetType().Name + "  field name: " + field.Name + "  message: " + ex.Message);
			}
		}

		return result;
	}
}
