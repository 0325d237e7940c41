/*
 * Collects named string, integer and nested string-map settings in protected dictionaries that
 * subclasses fill, then serializes them as a JSON object or a query string. ToJson and ToEscapeURL
 * both return an empty string when every dictionary is empty. Otherwise each non-empty group
 * becomes one fragment, always in the order strings, integers, nested maps, and the fragments are
 * joined. Validate gives callers a non-null instance to work with.
 */
using UnityEngine;
using System.Collections.Generic;

public class ATOptional<T> where T : new()
{
	protected Dictionary<string, string> stringParameters = new Dictionary<string, string>();
	protected Dictionary<string, Dictionary<string, string>> string2Parameters = new Dictionary<string, Dictionary<string, string>>();
	protected Dictionary<string, int> intParameters = new Dictionary<string, int>();
	
	/// <summary>
	/// Returns the given instance, or a fresh T when it is null, so callers can use the result
	/// without a null check.
	/// </summary>
	public static T Validate(T instance)
	{
		if(null == instance)
		{
			instance = new T();
		}
		return instance;
	}
	
	public string ToJson()
	{
		if(GetDictionaryCount() <= 0){return string.Empty;}
		// Example: stringParameters {name: x} and intParameters {lv: 3} give { "name":"x","lv":3
		// }.
		return "{ " + string.Join(",", GetJsonStrings()) + " }";
	}
	
	public string ToEscapeURL()
	{
		if(GetDictionaryCount() <= 0){return string.Empty;}
		return "?" + string.Join("&", GetEscapeURLStrings());
	}
	
	/// <summary>
	/// Counts non-empty groups (0 to 3), not entries; the result sizes the fragment arrays, so its
	/// conditions must match the ones used to fill them.
	/// </summary>
	int GetDictionaryCount()
	{
		int count = 0;
		if(stringParameters.Count > 0)
		{
			++count;
		}
		if(intParameters.Count > 0)
		{
			++count;
		}
		if(string2Parameters.Count > 0)
		{
			++count;
		}
		return count;
	}
	
	string[] GetEscapeURLStrings()
	{
		string[] strings = new string[GetDictionaryCount()];
		
		int count = 0;
		if(stringParameters.Count > 0)
		{
			strings[count++] = GetStringParameters(stringParameters, "{0}={1}", true);
		}
		if(intParameters.Count > 0)
		{
			strings[count++] = GetIntParameters(intParameters, "{0}={1}", true);
		}
		if(string2Parameters.Count > 0)
		{
			strings[count++] = GetString2Parameters(string2Parameters, "{0}={1}", "{0}={1}", true);
		}
		return strings;
	}
	
	string[] GetJsonStrings()
	{
		string[] strings = new string[GetDictionaryCount()];
		
		int count = 0;
		if(stringParameters.Count > 0)
		{
			strings[count++] = GetStringParameters(stringParameters, "\"{0}\":\"{1}\"");
		}
		if(intParameters.Count > 0)
		{
			strings[count++] = GetIntParameters(intParameters, "\"{0}\":{1}");
		}
		if(string2Parameters.Count > 0)
		{
			strings[count++] = GetString2Parameters(string2Parameters, "\"{0}\":{1}", "\"{0}\":\"{1}\"");
		}
		
		return strings;
	}
	
	string GetString2Parameters(Dictionary<string, Dictionary<string,string>> dict, string stringFormat, string childStringFormat, bool isEscapeURL = false)
	{
		int count = 0;
		string [] parameters = new string[dict.Count];
		
		var enumerator = dict.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var key = enumerator.Current.Key;
			var value = enumerator.Current.Value;
			
			// Each inner map becomes a braced group, e.g. "opt":{"a":"b"} in JSON or opt={a=b} in
			// the query string, where the whole group, its escaped inner pairs and their & included,
			// is escaped once more as the value of the outer key.
			string childParameter = "{" + GetStringParameters(value, childStringFormat, isEscapeURL) + "}";
			if(isEscapeURL)
			{
				key = WWW.EscapeURL(key);
				childParameter = WWW.EscapeURL(childParameter);
			}
			
			parameters[count++] = string.Format(stringFormat, key, childParameter);
		}
		
		string separator = isEscapeURL ? "&" : ",";
		return string.Join(separator, parameters);
	}

	string GetStringParameters(Dictionary<string, string> dict, string stringFormat, bool isEscapeURL = false)
	{
		int count = 0;
		string[] parameters = new string[dict.Count];
		
		var enumerator = dict.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var key = enumerator.Current.Key;
			string value = enumerator.Current.Value.ToString();
			
			if(isEscapeURL)
			{
				key = WWW.EscapeURL(key);
				value = WWW.EscapeURL(value);
			}
			else
			{
				value = value.Replace("\\", "\\\\").Replace("\"", "\\\"");
			}
			
			parameters[count++] = string.Format(stringFormat, key, value);
		}
		
		// Entries are joined with & for the query string and with , for JSON, and dictionary
		// enumeration order decides their order.
		string separator = isEscapeURL ? "&" : ",";
		return string.Join(separator, parameters);
	}
	
	string GetIntParameters(Dictionary<string, int> dict, string stringFormat, bool isEscapeURL = false)
	{
		int count = 0;
		string[] parameters = new string[dict.Count];
		
		var enumerator = dict.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var key = enumerator.Current.Key;
			string value = enumerator.Current.Value.ToString();
			
			if(isEscapeURL)
			{
				key = WWW.EscapeURL(key);
				value = WWW.EscapeURL(value);
			}
			parameters[count++] = string.Format(stringFormat, key, value);
		}
		
		string separator = isEscapeURL ? "&" : ",";
		return string.Join(separator, parameters);
	}
}
