/*
 * Writes the static savedGames list to one file under Application.persistentDataPath with
 * BinaryFormatter and reads it back into the same field. Load leaves savedGames unchanged when the
 * file is absent. It resolves every type in the stream through SaveGameBinder, which throws
 * SerializationException for any type it rejects.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

public static class SaveLoad 
{
	const string FileName = "/savedGamesgta1.gd";
	public static List<Character> savedGames = new List<Character>();

	public static void Save ()
	{
		BinaryFormatter _bf = new BinaryFormatter ();
		// File.Create replaces any existing save, so each Save writes the whole list.
		FileStream _file = File.Create (Application.persistentDataPath + FileName);
		_bf.Serialize (_file, savedGames);
		_file.Close ();
	}

	public static void Load ()
	{
		if (File.Exists (Application.persistentDataPath + FileName))
		{
			BinaryFormatter _bf = new BinaryFormatter ();
			_bf.Binder = new SaveGameBinder ();
			FileStream _file = File.Open (Application.persistentDataPath + FileName, FileMode.Open);
			try
			{
				savedGames = (List <Character>)_bf.Deserialize (_file);
			}
			finally
			{
				_file.Close ();
			}
		}
	}

	sealed class SaveGameBinder : SerializationBinder
	{
		public override Type BindToType (string assemblyName, string typeName)
		{
			// An unresolvable name yields null, which is rejected just like a disallowed type.
			Type _type = Type.GetType (typeName + ", " + assemblyName);
			if (_type == null || !IsAllowed (_type))
			{
				throw new SerializationException ("Unexpected type in saved game: " + typeName);
			}
			return _type;
		}

		/// <summary>
		/// Accepted types are Character's assembly, primitives, enums, string, decimal and
		/// DateTime. Arrays and System.Collections.Generic types pass if their elements and
		/// arguments do, so List&lt;Character&gt; passes while a List of another assembly's type
		/// fails.
		/// </summary>
		static bool IsAllowed (Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed (type.GetElementType ());
			}
			if (type.Assembly == typeof(Character).Assembly)
			{
				return true;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
			{
				return true;
			}
			if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
			{
				foreach (Type _arg in type.GetGenericArguments ())
				{
					if (!IsAllowed (_arg))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
	}
}
